namespace PribeDex.Interop
{
    /// <summary>
    /// The add-in's ini file reader and writer: the PribeDex library's Common.IniFile under the name the commands use.
    /// </summary>
    public class IniHandler : Common.IniFile
    {
        public IniHandler(string path) : base(path)
        {
        }
    }
}
