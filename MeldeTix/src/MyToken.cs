namespace MeldeTix
{
    /// <summary>
    /// What the licence server grants this installation: the edition's name and the ribbon
    /// buttons it enables, each button id followed by ";".
    /// </summary>
    public class MyToken
    {
        public string SoftwareName { get; set; }
        public string SoftwareSetting { get; set; }
    }
}
