namespace FC_OfficeHelper_AddIn.Library
{
    /// <summary>
    /// Receives a code sent through AddinModule.SendMessage; the matching MessageItem, if any, is read
    /// from MessageQueue under the same code.
    /// </summary>
    public interface IMessageHandler
    {
        void ProcessMessage(int code);
    }
}
