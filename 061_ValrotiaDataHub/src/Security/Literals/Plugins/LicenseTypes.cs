namespace Valrotia.DataHub.Security.Literals.Plugins {
    /// <summary>
    /// This class defines a set of types that may appear in the DataHub's license file(s).
    /// </summary>
    public static class LicenseTypes {
        /// <summary>
        /// Each value equals its constant name. These codes appear in licence files, so changing a
        /// value breaks the parsing of existing licences.
        /// </summary>
        public const string
            DDE = "DDE",
            CORE = "CORE",
            HIS = "HIS",
            MIR = "MIR",
            BRG = "BRG",
            RED = "RED",
            LOG = "LOG",
            MAIL = "MAIL",
            OPC = "OPC",
            OUA = "OUA",
            OAC = "OAC",
            OAE = "OAE",
            HDA = "HDA",
            MB = "MB",
            MQC = "MQC",
            MQB = "MQB",
            SLT = "SLT",
            CAM = "CAM",
            NOT = "NOT",
            KIN = "KIN",
            AHI = "AHI",
            IFX = "IFX",
            PI = "PI",
            RST = "RST",
            WEB = "WEB",
            MON = "MON";
    }
}
