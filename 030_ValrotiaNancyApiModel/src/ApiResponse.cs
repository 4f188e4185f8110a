namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// The server's general answer to a change (035's ApiResponse on the wire): a code, a data
    /// string and a message.
    /// </summary>
    public class ApiResponse
    {
        public ApiResponse(ErrorCode Code = ErrorCode.None, string Data = null, string Message = null)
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
