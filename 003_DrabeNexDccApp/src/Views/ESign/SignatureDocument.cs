namespace DrabeNex.DccApp.Views.ESign
{
    /// <summary>
    /// The saved handwritten signature (Data/user.esign, JSON): the image bytes, their digital
    /// signature and the thumbprint of the certificate that made it (empty when unsigned).
    /// </summary>
    public class SignatureDocument
    {
        public byte[] ImageData { get; set; } = Array.Empty<byte>();
        public byte[] DigitalSignature { get; set; } = Array.Empty<byte>();
        public DateTime SigningTime { get; set; }
        public string CertificateThumbprint { get; set; } = "";
    }
}
