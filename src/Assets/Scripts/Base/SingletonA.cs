/// <summary>
/// Lazily creates one instance of a plain class, even through a private parameterless constructor,
/// and caches it.
/// </summary>
public class SingletonA<T> where T : class
{
    private static T _instance;

    // private 생성자로 한 번만 생성
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)System.Activator.CreateInstance(typeof(T), true);
            }
            return _instance;
        }
    }
}
