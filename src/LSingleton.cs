/// <summary>
/// A plain (not MonoBehaviour) singleton made on first use. The lock lets socket threads reach it
/// too.
/// </summary>
public class LSingleton<T> where T : class, new()
{
    private static T _instance;
    private static readonly object _lock = new object();

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
