namespace PribeDex.Interop
{
    /// <summary>
    /// The add-in's ini file reader and writer: 003's Common.IniFile under the name the commands use.
    /// </summary>
    public class IniHandler : Common.IniFile
    {
        public IniHandler(string path) : base(path)
        {
        }
    }
}
