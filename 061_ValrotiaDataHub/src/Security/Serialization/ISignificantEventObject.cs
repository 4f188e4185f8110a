/*
 * Contract for an event carrying an organization id and serialized event data.
 */
using System;

namespace Valrotia.DataHub.Security.Serialization {
	public interface ISignificantEventObject {
		Guid OrganizationId { get; }

		string GetEventData(bool includeSerializedObject);
	}
}
