/*
 * Shared loading for license parsers. Raw license bytes come from the file model's Data, or, when
 * Data is null or empty, from the repository file at the model's Uri. The bytes are then parsed as
 * XML. Read and parse failures are logged at debug level and reported as a null document.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Licensing
{
	public abstract class LicenseParserBase
	{
		protected LicenseParserBase(IRepositoryFactory repositoryFactory)
		{
			this.RepositoryFactory = repositoryFactory;
		}

		protected IRepositoryFactory RepositoryFactory { get; }

		protected XDocument GetLicenseDocument(IFileModel fileModel, out byte[] licenseData)
		{
			XDocument xDocument;

			if (this.TryGetLicenseData(fileModel, out licenseData))
			{
				try
				{
					// A parse failure is caught here, so the caller can get a null document while
					// licenseData still holds the bytes.
					xDocument = this.LoadLicenseDocument(licenseData);
				}
				catch (Exception e)
				{
					Log.Debug("Failed to read XML from " + fileModel.Id.UriString + ".", e);
					xDocument = null;
				}
			}
			else
			{
				Log.Debug($"Failed to read license from {fileModel}.");
				return null;
			}

			return xDocument;
		}

		private bool TryGetLicenseData(IFileModel fileModel, out byte[] licenseData)
		{
			// When both the Uri and Data are missing, the result is null. When Data has bytes,
			// they are used as they are. When Data is null or empty but a Uri or non-null Data
			// exists, the file is read from the repository.
			licenseData = !string.IsNullOrWhiteSpace(fileModel?.Id?.UriString) || fileModel?.Data != null
				? (fileModel.Data == null || !fileModel.Data.Any() ? GetLicenseData(fileModel) : fileModel.Data)
				: null;

			return licenseData != null;
		}

		private byte[] GetLicenseData(IFileModel fileModel)
		{
			using (Stream licenseStream = GetLicenseStream(fileModel))
			{
				return licenseStream != null ? ReadLicenseData(licenseStream) : null;
			}
		}

		private Stream GetLicenseStream(IFileModel fileModel)
		{
			using (IRepository repository = RepositoryFactory.CreateRepository())
			{
				return repository.GetFileStream(fileModel.Id.UriString);
			}

		}

		private byte[] ReadLicenseData(Stream licenseStream)
		{
			using (BinaryReader binaryReader = new BinaryReader(licenseStream))
			{
				// Reads up to the stream's full Length in one call, so the stream must report its
				// length.
				return binaryReader.ReadBytes((int)licenseStream.Length);
			}
		}

		private XDocument LoadLicenseDocument(byte[] licenseData)
		{
			using (XmlReader xmlReader = XmlReader.Create(new MemoryStream(licenseData)))
			{
				return XDocument.Load(xmlReader);
			}
		}

		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LicenseParserBase));
	}
}
