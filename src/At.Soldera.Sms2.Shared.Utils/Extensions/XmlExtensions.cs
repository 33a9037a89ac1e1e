namespace At.Soldera.Sms2.Shared.Utils.Extensions
{
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Extension methods for System.Xml and System.Xml.Linq.
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// Gets the path of an element from the document root, e.g. /annex/a/b.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="withIndex">Whether an element with same-named siblings gets its position, e.g. /annex/a[2].</param>
        /// <returns>The absolute XPath.</returns>
        public static string GetAbsoluteXPath(this XElement element, bool withIndex)
        {
            var path = string.Empty;
            // The walk goes up to the root and prepends each step, so the root ends up first.
            for (var current = element; current != null; current = current.Parent)
            {
                // Only local names are used, so namespaces do not appear in the path.
                var step = current.Name.LocalName;
                // An index is added only among same-named siblings and never for the root. It
                // counts from 1, as XPath does.
                if (withIndex && current.Parent != null && current.Parent.Elements(current.Name).Count() > 1)
                {
                    step += "[" + (current.ElementsBeforeSelf(current.Name).Count() + 1) + "]";
                }

                path = "/" + step + path;
            }

            return path;
        }

        /// <summary>
        /// Converts an XDocument into an XmlDocument.
        /// </summary>
        /// <param name="document">The XDocument.</param>
        /// <returns>The XmlDocument.</returns>
        public static XmlDocument ToXmlDocument(this XDocument document)
        {
            var xmlDocument = new XmlDocument();
            // A document without a root gives an empty XmlDocument, since loading from its reader
            // would throw.
            if (document.Root != null)
            {
                using (var reader = document.CreateReader())
                {
                    xmlDocument.Load(reader);
                }
            }

            return xmlDocument;
        }

        /// <summary>
        /// Converts an XmlDocument into an XDocument.
        /// </summary>
        /// <param name="document">The XmlDocument.</param>
        /// <returns>The XDocument.</returns>
        public static XDocument ToXDocument(this XmlDocument document)
        {
            // Likewise, a document without a document element gives an empty XDocument instead of
            // loading.
            if (document.DocumentElement == null)
            {
                return new XDocument();
            }

            using (var reader = new XmlNodeReader(document))
            {
                return XDocument.Load(reader);
            }
        }
    }
}
