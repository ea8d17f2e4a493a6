/*
 * Reads and applies undoable="false" markings in UTF-8 XML entity content. One method tells
 * whether any element is marked; the other copies the marked elements' values from the current
 * content into a backup, so undoing leaves them unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Data.Undo
{
    public class UndoableFlagAnalizer
    {
        static string undoable = "undoable";

        public bool CheckUndoableAttribute(byte[] content)
        {
            XElement xxx = XElement.Parse(System.Text.Encoding.UTF8.GetString(content));
            // Descendants excludes the root, so a marking on the root element alone is ignored,
            // and a root without children gives false.
            if (xxx.Descendants().Count() == 0)
                return false;

            var elementsWithUndoableAttr = xxx
                .Descendants()
                .Where(me => me.Attribute(undoable) != null);

            // The comparison is exact and case-sensitive, so "False" or "0" do not count.
            return elementsWithUndoableAttr.Any(me => me.Attribute(undoable).Value == "false");
        }

        public byte[] HandleUndoableAttributes(byte[] backupData, byte[] originalData)
        {
            XElement backupEntity = XElement.Parse(System.Text.Encoding.UTF8.GetString(backupData));
            XElement originalEntity = XElement.Parse(System.Text.Encoding.UTF8.GetString(originalData));

            var elementsWtihUndoableAttributeFale = FindElementsWtihUndoableAttributeFalse(originalEntity);
            foreach (XElement elementWithUndoableAttributeFalse in elementsWtihUndoableAttributeFale)
            {
                // Elements are matched by name only, anywhere in the backup. Single throws if the
                // backup has no element with that name or more than one.
                var el = backupEntity.Descendants(elementWithUndoableAttributeFalse.Name).Single();
                // Setting Value replaces the element's children with that text.
                el.Value = elementWithUndoableAttributeFalse.Value;
            }

            var undoableData = System.Text.Encoding.UTF8.GetBytes(backupEntity.ToString());
            return undoableData;
        }

        private static IEnumerable<XElement> FindElementsWtihUndoableAttributeFalse(XElement original)
        {
            var elementsWithUndoableAttr = original
                .Descendants()
                .Where(me => me.Attribute(undoable) != null);

            var goodElements = elementsWithUndoableAttr
                .Where(me => me.Attribute(undoable).Value == "false");

            return goodElements;
        }
    }
}
