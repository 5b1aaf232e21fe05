// Stands in for the plug-ins' SA.Common.Pattern.Singleton: one instance per type, made on first use.
namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : class, new()
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
					_instance = new T();
				return _instance;
			}
		}
	}
}
