/*
 * Shortens log text for display. MinifyStackTrace passes each non-empty line to
 * MinifyStackTraceLine, which rewrites a line of the form "Method (Params) (at path:line)" to
 * "Method(Params) @file#line", keeping only the file name; any line that does not match is
 * returned unchanged. SplitLog divides a message into a short title and a body. Both methods catch
 * every exception and then return their input unchanged.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;
using System;

using System.Xml.Serialization;
using System.Collections.Generic;


public static class DataEncoding
{
	private static Regex STACK_TRACE_LINE_MATCHER = new Regex (@"^(?<method>(\w+\.)*\w+) (?<parameters>\((\w+ ?)*\)) \(at (?<path>[\w:\/\. ]+):(?<linenumber>\d+)\)$");
	private const string METHOD = "method";
	private const string PARAMETERS = "parameters";
	private const string PATH = "path";
	private const string LINE_NUMBER = "linenumber";
	private const string STACK_TRACE_LINE_FORMAT = "{0}{1} @{2}#{3}";
	
	
	public static string MinifyStackTrace (string stackTrace)
	{
		try {
			StringBuilder bobTheBuilder = new StringBuilder ();
			
			using (var reader = new StringReader (stackTrace)) {
				string line;
				while ((line = reader.ReadLine ()) != null) {
					if (!string.IsNullOrEmpty (line)) {
						bobTheBuilder.AppendLine (MinifyStackTraceLine (line));
					}
				}
			}
			
			// Trim drops the newline that AppendLine adds after the last line.
			return bobTheBuilder.ToString ().Trim ();
		} catch (System.Exception) {
		}
		// Reached only after an exception, for example a null stackTrace, which is then returned
		// as it was.
		return stackTrace;
	}
	
	private static string MinifyStackTraceLine (string line)
	{
		var match = STACK_TRACE_LINE_MATCHER.Match (line.Trim ()).Groups;
		var method = match [METHOD].Success ? match [METHOD].Value.Trim () : null;
		var parameters = match [PARAMETERS].Success ? match [PARAMETERS].Value.Trim () : null;
		var path = match [PATH].Success ? match [PATH].Value.Trim () : null;
		var lineNumber = match [LINE_NUMBER].Success ? match [LINE_NUMBER].Value.Trim () : null;
		// A failed match leaves every group unsuccessful, so a line that does not fit the pattern
		// keeps its original, untrimmed text.
		if (!string.IsNullOrEmpty (method) && !string.IsNullOrEmpty (parameters) && !string.IsNullOrEmpty (path) && !string.IsNullOrEmpty (lineNumber)) {
			try {
				path = Path.GetFileName (path);
			} catch (System.Exception) {
			}
			return string.Format (STACK_TRACE_LINE_FORMAT, method, parameters, path, lineNumber);
		}
		return line;
	}
	
	
	private static char[] PRIMARY_LOG_SPLITTERS = new char[]{ ':', '.', '\n' };
	private static char[] SECONDARY_LOG_SPLITTERS = new char[]{ ' ' };
	private const int MAX_NAME_SIZE = 34;

	/// <summary>
	/// Uses the first ':', '.' or newline as the split when it lies at index 1 to 34: "Network:
	/// timeout" gives title "Network" and body "timeout". Otherwise the body is the whole log and
	/// the title is the whole log when shorter than 34 characters, or else the text up to the last
	/// space before index 34, or the first 34 characters when there is no such space.
	/// </summary>
	public static KeyValuePair <string, string> SplitLog (string log)
	{
		try {
			log = log.Trim ();
			var characters = log.ToCharArray ();
			int logEndPosition = -1;
			logEndPosition = Array.FindIndex (characters, c => PRIMARY_LOG_SPLITTERS.Contains (c));
			int titleEndPosition = logEndPosition;
			if (logEndPosition < 1 || logEndPosition == log.Length || logEndPosition > MAX_NAME_SIZE) {
				logEndPosition = -1;
				if (log.Length < MAX_NAME_SIZE) {
					titleEndPosition = log.Length;
				} else {
					int iterationPosition = 0;
					// Each pass records the current space position and searches for the next space
					// after it, so the loop stops at the last space found below MAX_NAME_SIZE.
					while (iterationPosition < MAX_NAME_SIZE && iterationPosition > -1) {
						titleEndPosition = iterationPosition;
						iterationPosition = Array.FindIndex (characters, iterationPosition + 1, c => SECONDARY_LOG_SPLITTERS.Contains (c));
					}
					if (titleEndPosition < 1) {
						titleEndPosition = MAX_NAME_SIZE;
					}
				}
			}
			// A logEndPosition of -1 makes Substring(0), so the body is the entire trimmed log.
			return new KeyValuePair<string, string> (log.Substring (0, titleEndPosition).Trim (), log.Substring (logEndPosition + 1).Trim ());
		} catch (System.Exception) {
		}
		return new KeyValuePair<string, string> (log, log);
	}
}
