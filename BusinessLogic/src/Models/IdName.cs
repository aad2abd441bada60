namespace BusinessLogic.Models
{
    /// <summary>
    /// A saved record's Id and Name.
    /// </summary>
    public class IdName<T1, T2>
    {
        public T1 Id { get; set; }
        public T2 Name { get; set; }

        public IdName(T1 id, T2 name)
        {
            Id = id;
            Name = name;
        }
    }
}
