/*
 * Stores a description, writes it to the console, and throws a System.Exception carrying that same
 * text from the constructor.
 */
namespace Clipper
{
	using System;

    internal class clipperException : System.Exception
    {
        private string m_description;
        public clipperException(string description)
        {
            m_description = description;
            System.Console.WriteLine(m_description);
            throw new System.Exception(m_description);
        }
    }
}
