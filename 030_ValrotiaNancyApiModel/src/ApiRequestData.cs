namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// A request's identifier or argument for the OPC UA operations (035's ApiRequestData on the
    /// wire): a code, a data string and a message.
    /// </summary>
    public class ApiRequestData
    {
        public ApiRequestData(ErrorCode Code = ErrorCode.None, string Data = null, string Message = null)
        {
            this.Code = Code;
            this.Data = Data;
            this.Message = Message;
        }

        public ErrorCode Code { get; set; }

        public string Data { get; set; }

        public string Message { get; set; }
    }
}
