/*
 * Declares GSTValidate, which holds one char and six int properties, with no logic or checks.
 */
namespace MeldeTix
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
