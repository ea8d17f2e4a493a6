using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Selsatia.Sollemex.Core.Ui.Common
{
    /// <summary>
    /// Opens a prefilled mail of the default mail program through Simple MAPI (mapi32.dll):
    /// recipients and attachments are collected first, SendMailPopup shows the mail dialog.
    /// </summary>
    public class MAPI
    {
        private const int MapiLogonUi = 0x1;
        private const int MapiDialog = 0x8;
        private const int MapiTo = 1;

        private readonly List<string> attachments = new List<string>();
        private readonly List<string> recipients = new List<string>();

        public void AddAttachment(string fileName)
        {
            attachments.Add(fileName);
        }

        public void AddRecipientTo(string emailAddress)
        {
            recipients.Add(emailAddress);
        }

        /// <summary>
        /// Returns the Simple MAPI result code (0 on success).
        /// </summary>
        public int SendMailPopup(string subject, string body)
        {
            var message = new MapiMessage { subject = subject, noteText = body };
            var allocated = new List<IntPtr>();
            try
            {
                message.recips = Allocate(recipients, allocated, address => new MapiRecipDesc { recipClass = MapiTo, name = address, address = "SMTP:" + address });
                message.recipCount = recipients.Count;
                message.files = Allocate(attachments, allocated, file => new MapiFileDesc { position = -1, path = file, name = Path.GetFileName(file) });
                message.fileCount = attachments.Count;
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MapiLogonUi | MapiDialog, 0);
            }
            finally
            {
                allocated.ForEach(Marshal.FreeHGlobal);
            }
        }

        private static IntPtr Allocate<T>(List<string> values, List<IntPtr> allocated, Func<string, T> create)
        {
            if (values.Count == 0)
            {
                return IntPtr.Zero;
            }

            var size = Marshal.SizeOf(typeof(T));
            var block = Marshal.AllocHGlobal(size * values.Count);
            allocated.Add(block);
            for (var i = 0; i < values.Count; i++)
            {
                Marshal.StructureToPtr(create(values[i]), block + i * size, false);
            }

            return block;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }
    }
}
