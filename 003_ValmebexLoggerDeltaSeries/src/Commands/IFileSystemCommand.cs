namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// A command that stands for one file on the logger's card.
    /// </summary>
    public interface IFileSystemCommand
    {
        string FilePath { get; }

        byte[] GetFileContents();

        bool ParseContent(string content);
    }
}
