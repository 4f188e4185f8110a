using System.Runtime.InteropServices;

namespace SecureFileValidation
{
  /// <summary>
  /// Checks an assembly's strong-name signature through the runtime's mscoree (Windows only).
  /// </summary>
  public class StrongNameValidator
  {
    public StrongNameValidator(string filename)
    {
    }

    /// <summary>
    /// True only when the signature was really checked and found valid; a file whose check the
    /// machine is set to skip counts as not verified.
    /// </summary>
    public bool VerifyStrongName(string filename, bool forceVerification)
    {
      bool wasVerified = false;
      return StrongNameSignatureVerificationEx(filename, forceVerification, ref wasVerified) && wasVerified;
    }

    [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
    private static extern bool StrongNameSignatureVerificationEx(string wszFilePath, bool fForceVerification, ref bool pfWasVerified);
  }
}
