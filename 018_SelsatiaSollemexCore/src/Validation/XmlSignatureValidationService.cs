/*
 * Verifies XML digital signatures with the Chilkat library. The constructor tries to unlock the
 * Chilkat bundle and only logs a failure, so callers learn of it through IsUnlocked or a false
 * result from ValidateXml. ValidateXml loads the XML into a fresh XmlDSig, checks the signature
 * count when one is requested, then verifies each signature in turn. The first failing step stops
 * the chain, logs Chilkat's last error text and makes the result false.
 */
using Chilkat;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Validation
{
    public class XmlSignatureValidationService : IXmlSignatureValidationService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(XmlSignatureValidationService));
        private readonly Global chilkatGlobal = new Global();
        public XmlSignatureValidationService()
        {
            if (!chilkatGlobal.UnlockBundle("CHILKAT_UNLOCK_CODE"))
            {
                Log.Error($"Error while unlocking Chilkat bundle:\n{chilkatGlobal.LastErrorText}");
            }
        }

        /// <summary>
        /// Only an unlock status equal to 2 counts as unlocked; any other status makes ValidateXml
        /// return false without loading the XML.
        /// </summary>
        public bool IsUnlocked => chilkatGlobal.UnlockStatus == 2;

        public virtual bool ValidateXml(string xmlContent, int? allowedSignatures = null)
        {
            if (!IsUnlocked)
            {
                Log.Error($"Error validating license since Chilkat is not in proper state.\n{chilkatGlobal.LastErrorText}\n{chilkatGlobal.UnlockStatus}");
                return false;
            }
            else
            {
                // A new signature object is created and disposed for each call, so no Chilkat
                // signature state carries over between validations.
                using (var chilkatDsig = new XmlDSig())
                {
                    // The && chain short-circuits: the count is checked only after loading
                    // succeeds, and signatures are verified only after both earlier steps pass.
                    if (TryLoadXmlFile(chilkatDsig, xmlContent)
                        && VerifySignatureCount(chilkatDsig, allowedSignatures)
                        && VerifySignatures(chilkatDsig))
                    {
                        Log.Debug("Signature is valid.");
                        return true;
                    }
                    return false;
                }
            }
        }

        private bool TryLoadXmlFile(XmlDSig chilkatDsig, string xmlContent)
        {
            if (!chilkatDsig.LoadSignature(xmlContent))
            {
                Log.Error($"Error while loading license into XmlDsig:\n{chilkatDsig.LastErrorText}");
                return false;
            }
            return true;
        }

        private bool VerifySignatureCount(XmlDSig chilkatDsig, int? allowedSignatures = null)
        {
            // A null allowedSignatures accepts any count; expecting 1 and finding 2 fails.
            if (allowedSignatures.HasValue && chilkatDsig.NumSignatures != allowedSignatures)
            {
                Log.Error($"Error validating license. {allowedSignatures} are expected but {chilkatDsig.NumSignatures} found.");
                return false;
            }
            return true;
        }

        private bool VerifySignatures(XmlDSig chilkatDsig, bool verifyReferenceDigests = true)
        {
            // Selector is set from 1 through NumSignatures and each selected signature is checked;
            // when NumSignatures is 0 the loop body never runs and the method returns true.
            for (int i = 1; i <= chilkatDsig.NumSignatures; i++)
            {
                chilkatDsig.Selector = i;
                // ValidateXml relies on the default, so reference digests are always checked along
                // with each signature.
                if (!chilkatDsig.VerifySignature(verifyReferenceDigests))
                {
                    Log.Error($"Error validating license. License is invalid.\n {chilkatDsig.LastErrorText}");
                    return false;
                }
            }
            return true;
        }
    }
}
