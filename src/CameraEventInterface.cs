/// <summary>
/// A camera event run by CameraManager: Update is called each frame until it returns false, then
/// Terminate.
/// </summary>
public interface CameraEventInterface
{
	bool Update();

	void Terminate();
}
