/*
 * Response contracts: ThumbsResponse maps names to thumbnail values under "images", and
 * TreeResponse lists tree entries under "tree".
 */
using System.Collections.Generic;

using ElFinder.DTO;

using System.Runtime.Serialization;

namespace ElFinder.Response
{
	[DataContract]
	internal class ThumbsResponse
	{
		/// <summary>
		/// Created in the constructor and exposed without a setter, so callers add entries to it
		/// rather than replace it.
		/// </summary>
		private Dictionary<string, string> _images;

		[System.Runtime.Serialization.DataMember(Name = "images")]
		public Dictionary<string, string> Images
		{
			get { return _images; }
		}

		public ThumbsResponse()
		{
			_images = new Dictionary<string, string>();
		}
	}
    [DataContract]
    internal class TreeResponse
    {
        [System.Runtime.Serialization.DataMember(Name = "tree")]
        public List<DTOBase> Tree { get; private set; }

        public TreeResponse()
        {
            Tree = new List<DTOBase>();
        }
    }
}
