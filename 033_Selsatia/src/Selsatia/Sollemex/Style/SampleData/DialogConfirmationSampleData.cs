/*
 * Builds one fixed confirmation dialog, holding a content string and three options, and exposes it
 * through a static property.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Interactivity.DialogHelper;

namespace Selsatia.Sollemex.Style.SampleData
{
    public class DialogConfirmationSampleData
    {
        /// <summary>
        /// Runs once, before Data is first read, so Data already holds the dialog when read; a
        /// later set replaces it for every reader.
        /// </summary>
        static DialogConfirmationSampleData()
        {
            Data = new DialogConfirmation
                   {
                       Content = "Content's text",
                       Options = new List<DialogConfirmationOption>
                                 {
                                     new DialogConfirmationOption{ Value = true, Text = "test text"},
                                     new DialogConfirmationOption{ Value = true, Text = "test text"},
                                     new DialogConfirmationOption{ Value = false, Text = "different text"}
                                 }
                   };
        }

        public static DialogConfirmation Data { get; set; }
    }
}
