/*
 * Queued command that starts a new file on the wrapped file strategy; SlowFileIoProxy puts it
 * first on each fresh queue.
 */
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    internal class NewFileCommand : ICommand
    {
        private readonly IFileTypeStrategy file;

        public string Name { get; }

        public NewFileCommand(IFileTypeStrategy file)
        {
            Name = "NewFileCommand";
            this.file = file;
        }

        public void Execute()
        {
            file.NewFile();
        }
    }
}
