using UnityEngine;

/// <summary>
/// Igaw manager.
/// IGAW를 다루는 매니저.
/// </summary>
public class IGAWManager : MonoBehaviour {
	/// <summary>
	/// Igaw Manager의 싱글톤 객체
	/// </summary>
	public static IGAWManager Instance { get; private set; }

	public IGAWManager() {
	}

	private void Awake() {
		// Kept across scene loads so the singleton stays valid.
		DontDestroyOnLoad(this);

		Instance = this;
	}

	// Use this for initialization
	private void Start() {
	}

	// Update is called once per frame
	private void Update() {
	}

	/// <summary>
	/// 팝업 메소드 호출
	/// </summary>
	public void ShowPopup() {
		// Calls the iOS LiveOps binding.
		LiveOpsPluginIOS.LiveOpsPopupGetPopups();
	}
	
	/// <summary>
	/// 팝업 이벤트 응답 핸들러
	/// </summary>
	public void HandleLiveOpsPopupGetPopupsResponded() {
	}
}
