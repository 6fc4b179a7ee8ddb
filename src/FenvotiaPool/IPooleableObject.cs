namespace FenvotiaPool
{
    /// <summary>
    /// An object a Pool can make copies of and get rid of.
    /// </summary>
    public interface IPooleableObject
    {
        IPooleableObject Generate();
        void DestroyObject();
    }
}
