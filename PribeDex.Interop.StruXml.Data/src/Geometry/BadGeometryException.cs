/*
 * Two exception types, each with a parameterless constructor and one that passes a message to
 * Exception.
 */
using System;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Data.Geometry {

	public class BadGeometryException : Exception {
		public BadGeometryException() {
		}
		public BadGeometryException(string message) : base(message) {
		}
	}
	
	public class UnnecessaryLineException : Exception {
		public UnnecessaryLineException() {
		}
		public UnnecessaryLineException(string message) : base(message) {
		}
	}
	
	
}
