using System;
using System.IO;
using SecureFileValidation;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// 020's validation of downloaded control assemblies: only files whose thumbprints are authorised stay.
    /// </summary>
    public class SecureFileValidationTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "securefiles-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A downloaded copy of a strong-named assembly without certificate (the runtime's mscorlib), gathered as
        /// SecureFileProcessor.Add does; Add's strong-name check calls Windows' mscoree, so here the file counts as
        /// verified unless told otherwise.
        /// </summary>
        static DllFile Download(SecureFileProcessor settings, string path, bool tampered = false)
        {
            var file = new DllFile(path) { AllFiles = settings.DllFiles, LastChangedTime = DateTime.UtcNow, IsTampered = tampered };
            file.Content = File.ReadAllBytes(typeof(object).Assembly.Location);
            settings.DllFiles.Add(file);
            return file;
        }

        [Fact]
        public void KeepsAuthorisedFilesAndDeletesTheRest()
        {
            var settings = new SecureFileProcessor();
            DllFile controls = Download(settings, Path.Combine(folder, "Controls.dll"));
            DllFile other = Download(settings, Path.Combine(folder, "Other.dll"));
            DllFile tampered = Download(settings, Path.Combine(folder, "sub", "Controls.dll"), true);
            settings.AddAuthorizedThumbprint("^" + controls.StrongNameThumbprint + "$", @"^Controls\.dll$", "^" + controls.Sha256 + "$");
            Assert.NotEqual("", controls.StrongNameThumbprint);

            var validator = new SecureFileValidator(settings);
            validator.Validate(false, true, null);
            Assert.True(validator.AreAnyFilesUnacceptable());
            Assert.True(File.Exists(other.Filename));

            validator.Validate(true, true, null);
            Assert.Equal(new bool?[] { true, false, false }, new[] { controls.IsAuthorized, other.IsAuthorized, tampered.IsAuthorized });
            Assert.Equal(new[] { true, false, false }, new[] { File.Exists(controls.Filename), File.Exists(other.Filename), File.Exists(tampered.Filename) });
            Assert.False(validator.AreAnyFilesUnacceptable());

            // A rejection outweighs the authorisation.
            settings.AddRejectedThumbprint(".+", @"^Controls\.dll$", ".+");
            validator.Validate(true, true, null);
            Assert.True(controls.IsRejected);
            Assert.False(File.Exists(controls.Filename));
        }
    }
}
