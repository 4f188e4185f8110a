using System.Collections.Generic;

namespace Valrotia
{
	/// <summary>
	/// Each thread owns its own point model, which is disposed when the thread terminates.
	/// </summary>
	public class ThreadWithModel<PointType> : ThreadClass
		where PointType : DataPoint, new()
	{
		/// <summary>
		/// A collection of points that are local to this thread.
		/// </summary>
		public DataModel<PointType> Model { get; set; }

		public ThreadWithModel()
			: base()
		{
			Model = new DataModel<PointType>(this);
		}

		/// <summary>
		/// Client API lookup existing point, or null if not found.
		/// </summary>
		/// <param name="name">DataHub fully qualified point name</param>
		/// <returns>DataPoint representing the DataHub point, or null if no such point.</returns>
		public override DataPoint LookupExistingPoint(string name)
		{
			return Model.LookupPoint(name);
		}

		/// <summary>
		/// Client API lookup or create point
		/// </summary>
		/// <param name="name">DataHub fully qualified point name</param>
		/// <param name="referencePoints">Previously created points
		/// that need updating, associate them here</param>
		/// <returns>DataPoint representing the DataHub point.</returns>
		public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
		{
			return Model.LookupOrCreatePoint(name, referencePoints);
		}

		/// <summary>
		/// A termination request for this thread has been sent.  Clean up our points here.
		/// </summary>
		public override void OnTerminate()
		{
			// The model is disposed before base termination while the thread context still exists.
			Model.Dispose();
			base.OnTerminate();
		}
	}
}
