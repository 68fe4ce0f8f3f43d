/*
 * Queued command that closes the wrapped file strategy; SlowFileIoProxy's consumer stops its loop
 * after running it, recognising it by its Name.
 */
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    internal class CloseFileCommand : ICommand
    {
        private readonly IFileTypeStrategy file;
        public string Name { get; }

        public CloseFileCommand(IFileTypeStrategy file)
        {
            Name = "CloseFileCommand";
            this.file = file;
        }

        public void Execute()
        {
            file.CloseFile();
        }
    }
}
