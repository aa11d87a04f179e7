using System.IO;
using System.Text;

namespace CalneDor.Core
{
    /// <summary>
    /// A <see cref="StringWriter"/> that reports a chosen encoding, so that XML written through it
    /// declares that encoding instead of UTF-16.
    /// </summary>
    public class EncodedStringWriter : StringWriter
    {
        private readonly Encoding encoding;

        public EncodedStringWriter(StringBuilder builder, Encoding encoding)
            : base(builder)
        {
            Checks.CheckNotNull(encoding);
            this.encoding = encoding;
        }

        public override Encoding Encoding
        {
            get { return encoding; }
        }
    }
}
