/*
 * Exception for parser errors that records the line and column where the error was found.
 */
using System;

namespace Mono.Xml {
	internal class SmallXmlParserException : SystemException {
		int line;
		int column;

		/// <summary>
		/// The base message adds the position, so ("x", 3, 7) reads "x. At (3,7)".
		/// </summary>
		public SmallXmlParserException (string msg, int line, int column)
			: base (String.Format ("{0}. At ({1},{2})", msg, line, column))
		{
			this.line = line;
			this.column = column;
		}

		public int Line {
			get { return line; }
		}

		public int Column {
			get { return column; }
		}
	}
}
