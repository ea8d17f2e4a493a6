/*
 * Declares building syndication links for a URL: its related links, a related URL, and a self link
 * marked read-only or not.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Syndication;

namespace Selsatia.Service.Configuration.Assembler.Link
{
    public interface IAtomLinkSerializer
    {
        IEnumerable<SyndicationLink> GetRelatedLinks(Uri url);

        SyndicationLink CreateSelfLink(Uri url, bool readOnly);

        Uri CreateRelatedUrl(Uri url);
    }
}
