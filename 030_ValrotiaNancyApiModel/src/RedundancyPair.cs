namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// A redundancy pair: two input domains, the output domain and the rules for switching between
    /// them (035's RedundancyPair on the wire).
    /// </summary>
    public class RedundancyPair
    {
        public string Label { get; set; }

        public string InputDomain1 { get; set; }

        public string InputDomain2 { get; set; }

        public string OutputDomain { get; set; }

        public int? Flags { get; set; }

        public int? SwitchFlags { get; set; }

        public string SwitchPoint { get; set; }

        public int? Quality { get; set; }

        public string ValueString { get; set; }

        public string CurrentInputPoint { get; set; }

        public string PreferencePoint { get; set; }

        public string Input1StatePoint { get; set; }

        public string Input2StatePoint { get; set; }

        public double? PauseTime { get; set; }

        public bool? Forward { get; set; }

        public bool? Inverse { get; set; }

        public bool? NoForceBackward { get; set; }

        public bool? Disabled { get; set; }

        public bool? SwitchNever { get; set; }

        public bool? SwitchAnyQuality { get; set; }

        public bool? SwitchQuality { get; set; }

        public bool? SwitchAnyValue { get; set; }

        public bool? SwitchValue { get; set; }

        public bool? SwitchPrefer1 { get; set; }

        public bool? SwitchPrefer2 { get; set; }

        public bool? SwitchAlwaysCopyModel { get; set; }

        public bool? SwitchNoCopy { get; set; }

        public bool? SwitchNeverCopyModel { get; set; }

        public bool? SwitchUsePattern { get; set; }

        public bool? SwitchOnTime { get; set; }

        public bool? SwitchShowDomainStats { get; set; }

        public bool? SwitchAcceptUninitialized { get; set; }

        public bool? SwitchValidUninitialized { get; set; }

        public bool? SwitchInvertLogic { get; set; }

        public bool? SwitchFillOnPause { get; set; }

        public RedundancyPair Copy()
        {
            return (RedundancyPair)MemberwiseClone();
        }

        /// <summary>
        /// Takes every value of the other pair (the pair dialog edits a copy and writes it back).
        /// </summary>
        public void CopyFrom(RedundancyPair other)
        {
            foreach (var property in typeof(RedundancyPair).GetProperties())
            {
                property.SetValue(this, property.GetValue(other));
            }
        }
    }
}
