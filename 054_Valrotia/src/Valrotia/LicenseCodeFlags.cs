using System;

namespace Valrotia
{
	/// <summary>
	/// The hard feature flags of a license code (see LicenseCodeInfo.GetLicenseCodeInfo): whether
	/// it starts enabled, whether a user may disable it, where its configuration is visible and
	/// editable, where it is billed, and how it is shown.
	/// </summary>
	[Flags]
	public enum LicenseCodeFlags
	{
		IsInitiallyEnabled = 0x00000001,
		IsUserDisable_Local = 0x00000002,

		IsConfigVisible_Local = 0x00000010,
		IsConfigEditable_Local = 0x00000020,
		IsConfigVisible_SkkyHub = 0x00000040,
		IsConfigEditable_SkkyHub = 0x00000080,
		IsConfigVisible_Azure = 0x00000100,
		IsConfigEditable_Azure = 0x00000200,

		IsBillable_Local = 0x00001000,
		IsBillable_SkkyHub = 0x00002000,
		IsBillable_Azure = 0x00004000,

		IsService = 0x00010000,
		IsInvisible = 0x00020000,

		/// <summary>
		/// Enabled, visible and editable in a local deployment.
		/// </summary>
		IsLocalFull = IsInitiallyEnabled | IsConfigVisible_Local | IsConfigEditable_Local,
		IsAzureFull = IsConfigVisible_Azure | IsConfigEditable_Azure,
		IsSkkyHubConfig = IsConfigVisible_SkkyHub | IsConfigEditable_SkkyHub,

		// The names the feature settings (AutoUpdate) use for the same flags. A "Readonly" flag
		// that is missing makes the license state read-only there.
		IsEnabledByDefault = IsInitiallyEnabled,
		VisibleOnDataHub = IsConfigVisible_Local,
		VisibleOnSkkyhub = IsConfigVisible_SkkyHub,
		VisibleOnAzure = IsConfigVisible_Azure,
		DataHubReadonly = IsConfigEditable_Local,
		SkkyhubReadonly = IsConfigEditable_SkkyHub,
		AzureReadonly = IsConfigEditable_Azure,
	}
}
