// Stand-in for the mobile plug-ins' singleton base (SA_Singleton<T>): a plain class with one instance per type.
public class SA_Singleton<T> where T : class, new()
{
    protected static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new T();
            return s_instance;
        }
    }
}
