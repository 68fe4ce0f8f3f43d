/*
 * Carries a text message with an untyped payload. GetData converts the payload to a requested type
 * through a JSON round trip.
 */
namespace RENDANOR.PipeMessaging
{
    class PipeMessage
    {
        public PipeMessage(string Message, object Data)
        {
            this.MessageText = Message;
            this.Data = Data;
        }

        public string MessageText;

        public object Data;

        public T GetData<T>()
        {
            // After JSON deserialization Data may hold a JSON token rather than a T. Reserializing
            // and deserializing rebuilds it as T.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(Data));
        }
    }
}
