namespace Minerel
{
    /// <summary>
    /// A plain class with one shared instance, created on first access.
    /// </summary>
    public class NonMonoSingleton<T> where T : class, new()
    {
        private static T instance;

        public static T I
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
