using System.Collections.Generic;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// The children of a browsed OPC UA node, with a code and message (035's OpcUaBrowseResponse on
    /// the wire).
    /// </summary>
    public class OpcUaBrowseResponse
    {
        public OpcUaBrowseResponse(ErrorCode Code = ErrorCode.None, List<OpcUaManualNode> Children = null, string Message = null)
        {
            this.Code = Code;
            this.Children = Children;
            this.Message = Message;
        }

        public ErrorCode Code { get; set; }

        public List<OpcUaManualNode> Children { get; set; }

        public string Message { get; set; }
    }
}
