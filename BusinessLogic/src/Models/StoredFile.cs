namespace BusinessLogic.Models
{
    /// <summary>
    /// A stored file: its name and its bytes.
    /// </summary>
    public class StoredFile<T1, T2>
    {
        public T1 FileName { get; set; }
        public T2 FileByteArray { get; set; }

        public StoredFile(T1 fileName, T2 fileByteArray)
        {
            FileName = fileName;
            FileByteArray = fileByteArray;
        }
    }
}
