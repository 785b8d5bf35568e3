/*
 * Turns an XML string into nested HTML list lines that show each element's tag, its attributes and
 * its text together with its depth, and adds a lookup of child nodes by a slash-separated path.
 * ConvertXmlToHtml parses the string and passes the root element to ToHTML, which recurses through
 * the child nodes and adds one to the level at each step. FindChild consumes one path segment per
 * call and recurses on the rest.
 */
namespace TeltaZo
{
    using System;
    using System.Net;
    using System.Text;
    using System.Xml;
    using BelleLio;

    public
    static class XmlUti
    {
        static readonly string m_Empty = string.Empty;

        public
        static
        string ConvertXmlToHtml( string xmlString )
        {
            var htmlBody = new StringBuilder();

            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.LoadXml( xmlString );
            // The root is printed as level 1, its children as level 2, and so on.
            htmlBody.AppendLine( ToHTML( doc.DocumentElement, 1 ) );
            return htmlBody.ToString();
        }

        public
        static
        XmlNode  FindChild( this XmlNode element, string Path )
        {
           var  Element   = Path;
           // For "a/b/c" the segment is "a" and the rest is "b/c"; with no slash the whole path is
           // the segment and the rest becomes empty.
           var  nextIndex = Path.IndexOf( '/' );
           
           if( nextIndex >= 0 )
           {
               Element = Path.Substring( 0, nextIndex );
               Path    = Path.Substring( nextIndex + 1 );
           }
           else
           {
               Path    = m_Empty; 
           }

           foreach( XmlNode ch in element.ChildNodes )
           {
               // An empty segment matches the first child of any name; names are compared
               // case-insensitively using the current culture.
               if( Element == m_Empty || 
                   ch.Name.Equals( Element, StringComparison.CurrentCultureIgnoreCase ) )
               {
                   // Only the first matching child is followed: if its subtree lacks the rest of
                   // the path, null comes back and later siblings are not tried.
                   return StringUti.IsNull( Path ) ? ch : FindChild( ch, Path );
               }
           }

           return null;
        }

        #region PrintNodes. Info about XmlNodes type, names, etc.
        public
        static
        string ToHTML( this XmlNode element, int level = 0 )
        {
            var l = level;
            var  htmlBody = new StringBuilder();

            // Node types other than XmlElement and XmlText, such as comments, produce an empty
            // string.
            if( element is XmlElement )
            {
                var HTML_u_start    = "<ul>";
                var HTML_li_start    = "<li>";
                var HTML_li_end    = "</li>";
                var HTML_u_end    = "</ul>";

                // Names and values are HTML-encoded, so markup characters from the XML show as
                // text and not as tags.
                var rTag           = WebUtility.HtmlEncode( "<" + element.Name + ">" );
                var brTag          = "<br />";
                var htmlNewLine    = "\n";

                htmlBody.AppendLine( string.Concat
                (
                    HTML_li_start,
                    l,
                    " ",
                    HTML_li_end,
                    rTag
                ) );
                
                foreach( XmlAttribute att in element.Attributes )
                {
                    htmlBody.AppendLine( string.Concat
                    (
                        HTML_li_start,
                        WebUtility.HtmlEncode( att.Name ),
                        ">",
                        htmlNewLine,
                        brTag,
                        " = ",
                        WebUtility.HtmlEncode( att.Value ),
                        ">",
                        brTag
                    ));
                }
                // A childless element ends with a single list-item line; an element with children
                // writes a <ul> line here and a line containing </ul> after its children.
                if(element.ChildNodes.Count == 0)
                    htmlBody.AppendLine( HTML_li_start + brTag );
                else 
                    htmlBody.AppendLine( HTML_u_start + brTag );
            
                foreach( XmlNode xmlNode in element.ChildNodes )
                {
                    htmlBody.AppendLine( ToHTML( xmlNode 
                                                , level + 1 )
                    );
                }
                
                if(element.ChildNodes.Count > 0)
                    htmlBody.AppendLine( string.Concat
                    (
                        HTML_li_start,
                        l,
                        " ",
                        HTML_u_end,
                        rTag,
                        HTML_u_start,
                        brTag
                    )
                );
            }else if( element is XmlText )
            {
                var HTML_li_start    = "<li>";
                var HTML_li_end    = "</li>";
                // Text content is wrapped in angle brackets and then encoded, so the text hi
                // appears as &lt;hi&gt;.
                var rTag           = WebUtility.HtmlEncode( "<" + element.Value + ">" );
                var brTag          = "<br />";
                
                htmlBody.AppendLine( string.Concat
                (
                    HTML_li_start,
                    l,
                    " ",
                    HTML_li_end,
                    rTag
                ) );

                htmlBody.AppendLine( HTML_li_start + brTag );
            }


            return htmlBody.ToString();
        }
        #endregion
    }
}
