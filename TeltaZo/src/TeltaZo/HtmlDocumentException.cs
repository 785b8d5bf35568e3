/*
 * An exception that carries a message and a public integer field named line.
 */
using System;

namespace TeltaZo
{
    public class HtmlDocumentException : Exception
    {
        public int line;
        public HtmlDocumentException(string message) : base(message)
        {
        }
    }

    
}
