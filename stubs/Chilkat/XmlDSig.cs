// Stand-in for Chilkat.XmlDSig (XML digital signature verification), with the members Sollemex.Core calls.
// The work is handed on to the framework's System.Security.Cryptography.Xml.SignedXml, verifying each
// signature with the key its KeyInfo carries.
using System;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Chilkat
{
	public class XmlDSig : IDisposable
	{
		private XmlDocument document;
		private XmlNodeList signatures;

		public string LastErrorText { get; private set; } = string.Empty;

		public int NumSignatures => this.signatures?.Count ?? 0;

		/// <summary>1-based index of the signature that VerifySignature checks.</summary>
		public int Selector { get; set; } = 1;

		public bool LoadSignature(string xmlContent)
		{
			try
			{
				this.document = new XmlDocument { PreserveWhitespace = true };
				this.document.LoadXml(xmlContent);
				this.signatures = this.document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
				this.Selector = 1;
				return true;
			}
			catch (Exception e)
			{
				this.document = null;
				this.signatures = null;
				this.LastErrorText = e.Message;
				return false;
			}
		}

		public bool VerifySignature(bool verifyReferenceDigests)
		{
			if (this.Selector < 1 || this.Selector > this.NumSignatures)
			{
				this.LastErrorText = $"No signature at index {this.Selector}.";
				return false;
			}

			try
			{
				var signedXml = new SignedXml(this.document);
				signedXml.LoadXml((XmlElement)this.signatures[this.Selector - 1]);
				// The framework always checks the reference digests with the signature.
				bool valid = signedXml.CheckSignature();
				this.LastErrorText = valid ? string.Empty : "Signature does not verify.";
				return valid;
			}
			catch (Exception e)
			{
				this.LastErrorText = e.Message;
				return false;
			}
		}

		public void Dispose()
		{
			this.document = null;
			this.signatures = null;
		}
	}
}
