namespace MeldeTix.Models
{
    /// <summary>
    /// A stored file as the server sends it: its name and its bytes.
    /// </summary>
    public class StoredFile<T1, T2>
    {
        public T1 FileName { get; set; }
        public T2 FileByteArray { get; set; }
    }
}
