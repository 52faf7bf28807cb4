namespace VELTARACrypto
{
    /// <summary>
    /// How a visible signature looks and where it goes.
    /// </summary>
    public class SignatureProfile
    {
        public string Name { get; set; }
        public int DefaultPosition { get; set; }
        public int FontSize { get; set; }
        public int Mode { get; set; }
        public int Page { get; set; }
        public bool ShowDate { get; set; }
        public bool ShowEmail { get; set; }
        public bool ShowLabel { get; set; }
        public bool ShowOrg { get; set; }
        public int ProfileType { get; set; }
        public int SignatureWidth { get; set; }
        public int SignatureHeight { get; set; }

        /// <summary>
        /// The signature image as base64 PNG.
        /// </summary>
        public string Image { get; set; }
    }
}
