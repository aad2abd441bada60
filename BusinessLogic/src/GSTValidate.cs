/*
 * Plain mutable record of one char and six ints named for a per-character calculation; it holds no
 * logic of its own.
 */
namespace BusinessLogic
{
    class GSTValidate
    {
        public char Digit { get; set; }
        public int code { get; set; }
        public int Multiplier { get; set; }
        public int Product { get; set; }
        public int Quotient { get; set; }
        public int Remainder { get; set; }
        public int Hash { get; set; }
}
}
