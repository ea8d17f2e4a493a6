/*
 * A plain data holder with a description and five free-text info strings, all settable, with no
 * change notification or logic of its own.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;


namespace Selsatia.Sollemex.ViewModel
{
    public class UserInformationViewModel
    {
        public String FirstDescription { get; set; }

        public String Info1 { get; set; }
  
        public String Info2 { get; set; }

        public String Info3 { get; set; }

        public String Info4 { get; set; }

        public String Info5 { get; set; }
    }
}
