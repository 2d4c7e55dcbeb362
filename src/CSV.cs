using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Provides functionality for reading and writing CSV documents.
/// </summary>
public class CSV : IEnumerable<CSV.Row> {
    /// <summary>
    /// The default text delimiter.
    /// </summary>
    public const char DEFAULT_TEXT_DELIMITER = '"';

    /// <summary>
    /// The default field delimiter.
    /// </summary>
    public const char DEFAULT_FIELD_DELIMITER = ',';

    /// <summary>
    /// The default value for including a header row when writing data.
    /// </summary>
    private const bool DEFAULT_INCLUDE_HEADER = true;

    /// <summary>
    /// The carriage return control character.
    /// </summary>
    private const char CARRIAGE_RETURN = '\r';

    /// <summary>
    /// The new line control character.
    /// </summary>
    private const char NEW_LINE = '\n';

#region INSTANCE
    /// <summary>
    /// The heading of the CSV document.
    /// </summary>
    private string[] header;

    /// <summary>
    /// The rows of the CSV document.
    /// </summary>
    private List<string[]> rows;

    /// <summary>
    /// Initializes a new instance of the <see cref="CSV"/> class
    /// with the specified header.
    /// </summary>
    /// <param name="header">Header row.</param>
    public CSV(string[] header) : this(header, new string[0][]) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CSV"/> class
    /// with the specified header and rows.
    /// </summary>
    /// <param name="header">Header row.</param>
    /// <param name="rows">Collection of rows.</param>
    public CSV(string[] header, IEnumerable<string[]> rows) {
        if (header == null) {
            throw new System.ArgumentNullException("header");
        }

        if (rows == null) {
            throw new System.ArgumentNullException("rows");
        }

        this.header = new string[header.Length];
        // Copies, so later changes to the caller's arrays do not reach the document.
        System.Array.Copy(header, this.header, this.header.Length);

        this.rows = new List<string[]>();
        foreach (string[] row in rows) {
            if (row == null) {
                // A null row raises NullReferenceException rather than ArgumentNullException.
                throw new System.NullReferenceException("Row is null");
            }
            if (row.Length != this.header.Length) {
                throw new InvalidRowLengthException();
            }

            string[] rowCopy = new string[this.header.Length];
            // Every stored row has exactly header.Length entries. Values are copied as they are,
            // null included.
            System.Array.Copy(row, rowCopy, this.header.Length);
            this.rows.Add(rowCopy);
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through a CSV document.
    /// </summary>
    /// <returns>Enumerator for iterating rows in a CSV document.</returns>
    IEnumerator IEnumerable.GetEnumerator() {
        // The non-generic enumerator forwards to the generic one.
        return this.GetEnumerator();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a CSV document.
    /// </summary>
    /// <returns>Enumerator for iterating rows in a CSV document.</returns>
    public IEnumerator<Row> GetEnumerator() {
        foreach (string[] row in rows) {
            // Row wraps the stored array without copying. It allows only reads, and its ToArray
            // returns a copy.
            yield return new Row(row);
        }
    }

    /// <summary>
    /// Gets a row of the CSV document at the specified index.
    /// </summary>
    /// <value>The row.</value>
    /// <param name="index">Index.</param>
    public Row this[int index] {
        get {
            // An index out of range throws ArgumentOutOfRangeException from the list.
            return new Row(rows[index]);
        }
    }

    /// <summary>
    /// Gets the number of rows in the document.
    /// </summary>
    /// <value>Number of rows.</value>
    public int Count {
        get {
            return this.rows.Count;
        }
    }

    /// <summary>
    /// Adds a row to the CSV document.
    /// </summary>
    /// <param name="row">Row to add.</param>
    public void AddRow(string[] row) {
        // A null row throws NullReferenceException here.
        if (this.header.Length != row.Length) {
            throw new InvalidRowLengthException();
        }

        string[] rowCopy = new string[this.header.Length];
        // Copying keeps later changes to the caller's array out of the document.
        System.Array.Copy(row, rowCopy, rowCopy.Length);

        this.rows.Add(rowCopy);
    }

    /// <summary>
    /// Sets the value of a row in the CSV document at the specified index.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="row">Row.</param>
    public void SetRow(int index, string[] row) {
        // The length check runs before the index lookup. A row of the wrong length therefore
        // throws InvalidRowLengthException even when the index is also out of range.
        if (this.header.Length != row.Length) {
            throw new InvalidRowLengthException();
        }

        string[] destination = rows[index];
        // Copies into the existing array, so any Row already taken for this index sees the new
        // values.
        System.Array.Copy(row, destination, this.header.Length);
    }

    /// <summary>
    /// Sets the value of the header in the CSV document.
    /// </summary>
    /// <param name="header">Header.</param>
    public void SetHeader(string[] header) {
        // The header length set at construction never changes, and every row length depends on it.
        if (this.header.Length != header.Length) {
            throw new InvalidRowLengthException();
        }

        // Copies in place, like SetRow, so a Row taken earlier from Header reflects the change.
        System.Array.Copy(header, this.header, this.header.Length);
    }

    /// <summary>
    /// Gets the header of the CSV document.
    /// </summary>
    /// <value>The header.</value>
    public Row Header {
        get {
            // Wraps the live header array.
            return new Row(this.header);
        }
    }

    /// <summary>
    /// Removes a row at the specified index from the document.
    /// </summary>
    /// <param name="index">Index.</param>
    public void RemoveRow(int index) {
        // Every later row moves down by one index.
        rows.RemoveAt(index);
    }
#endregion

#region STATIC
    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="data">Document represented as bytes.</param>
    public static CSV Read(byte[] data) {
        return Read(data, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="data">Document represented as bytes.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    public static CSV Read(byte[] data, char textDelimiter) {
        return Read(data, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="data">Document represented as bytes.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    /// <param name="fieldDelimiter">Field delimiter.</param>
    public static CSV Read(byte[] data, char textDelimiter, 
                           char fieldDelimiter) {
        // Read builds the whole document before returning, so disposing this read-only stream
        // afterwards loses nothing.
        using(MemoryStream stream = new MemoryStream(data, false)) {
            return Read(stream, textDelimiter, fieldDelimiter);
        }
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="data">Document represented as bytes.</param>
    /// <param name="header">String array of header columns.</param>
    public static CSV Read(byte[] data, string[] header) {
        return Read(data, header, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="data">Document represented as bytes.</param>
    /// <param name="header">String array of header columns.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    public static CSV Read(byte[] data, string[] header, char textDelimiter) {
        return Read(data, header, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="data">Document represented as bytes.</param>
    /// <param name="header">String array of header columns.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    /// <param name="fieldDelimiter">Field delimiter.</param>
    public static CSV Read(byte[] data, string[] header, char textDelimiter, 
                            char fieldDelimiter) {
        using(MemoryStream stream = new MemoryStream(data, false)) {
            return Read(stream, header, textDelimiter, fieldDelimiter);
        }
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="source">Document source.</param>
    public static CSV Read(string source) {
        return Read(source, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="source">Document source.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    public static CSV Read(string source, char textDelimiter) {
        return Read(source, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="source">Document source.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    /// <param name="fieldDelimiter">Field delimiter.</param>
    public static CSV Read(string source, char textDelimiter, 
                           char fieldDelimiter) {
        return Read(new StringReader(source), textDelimiter, fieldDelimiter);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="source">Document source.</param>
    /// <param name="header">String array of header columns.</param>
    public static CSV Read(string source, string[] header) {
        return Read(source, header, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="source">Document source.</param>
    /// <param name="header">String array of header columns.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    public static CSV Read(string source, string[] header, char textDelimiter) {
        return Read(source, header, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="source">Document source.</param>
    /// <param name="header">String array of header columns.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    /// <param name="fieldDelimiter">Field delimiter.</param>
    public static CSV Read(string source, string[] header, char textDelimiter,
                            char fieldDelimiter) {
        return Read(new StringReader(source), header, textDelimiter, 
                    fieldDelimiter);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="stream">Stream of CSV document.</param>
    public static CSV Read(Stream stream) {
        return Read(stream, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="stream">Stream of CSV document.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    public static CSV Read(Stream stream, char textDelimiter) {
        return Read(stream, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="stream">Stream of CSV document.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    /// <param name="fieldDelimiter">Field delimiter.</param>
    public static CSV Read(Stream stream, char textDelimiter,
                           char fieldDelimiter) {
        // The StreamReader is not disposed, so the caller's stream stays open. It takes the
        // encoding from a byte order mark and otherwise uses UTF-8.
        return Read(new StreamReader(stream), textDelimiter, fieldDelimiter);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="stream">Stream of CSV document.</param>
    /// <param name="header">String array of header columns.</param>
    public static CSV Read(Stream stream, string[] header) {
        return Read(stream, header, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="stream">Stream of CSV document.</param>
    /// <param name="header">String array of header columns.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    public static CSV Read(Stream stream, string[] header,
                           char textDelimiter) {
        return Read(stream, header, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="stream">Stream of CSV document.</param>
    /// <param name="header">String array of header columns.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    /// <param name="fieldDelimiter">Field delimiter.</param>
    public static CSV Read(Stream stream, string[] header, char textDelimiter, 
                            char fieldDelimiter) {
        return Read(new StreamReader(stream), header, textDelimiter,
                    fieldDelimiter);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="reader">Reader containing CSV document.</param>
    public static CSV Read(TextReader reader) {
        return Read(reader, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="reader">Reader containing CSV document.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    public static CSV Read(TextReader reader, char textDelimiter) {
        return Read(reader, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="reader">Reader containing CSV document.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    /// <param name="fieldDelimiter">Field delimiter.</param>
    public static CSV Read(TextReader reader, char textDelimiter,
                           char fieldDelimiter) {
        // The first record sets the column count, and capacity 0 is passed since nothing is known
        // yet. The delimiter check inside ParseLine runs here, before any data row is read.
        string[] header = ParseLine(reader, textDelimiter, fieldDelimiter, 0);
        if (header == null) {
            throw new InvalidRowException();
        }

        // Data rows come from the same reader, starting right after the header record.
        return Read(reader, header, textDelimiter, fieldDelimiter);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="reader">Reader containing CSV document.</param>
    /// <param name="header">String array of header columns.</param>
    public static CSV Read(TextReader reader, string[] header) {
        return Read(reader, header, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="reader">Reader containing CSV document.</param>
    /// <param name="header">String array of header columns.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    public static CSV Read(TextReader reader, string[] header,
                           char textDelimiter) {
        return Read(reader, header, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Reads the specified document as CSV.
    /// </summary>
    /// <returns>CSV document.</returns>
    /// <param name="reader">Reader containing CSV document.</param>
    /// <param name="header">String array of header columns.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    /// <param name="fieldDelimiter">Field delimiter.</param>
    public static CSV Read(TextReader reader, string[] header, 
                            char textDelimiter, char fieldDelimiter) {
        if (textDelimiter == fieldDelimiter) {
            throw new EqualDelimitersException();
        }

        // header must be non-null. Its length fixes the column count that every data row has to
        // match.
        int headerCount = header.Length;
        int lineNumber = 0;
        LinkedList<string[]> rows = new LinkedList<string[]>();
        // The last ParseLine consumes a trailing line break, so Peek then returns -1 and no empty
        // record is added at the end.
        while (reader.Peek() != -1) { 
            string[] row = ParseLine(reader, textDelimiter, fieldDelimiter, 
                                     headerCount);
            // A blank line parses as a single "" value. It is skipped with a warning unless the
            // header has exactly one column, in which case it becomes a row with one empty value.
            if (row != null && row.Length == headerCount) {
                rows.AddLast(row);
            } else {
                // lineNumber counts records read by this loop, starting at zero. It is not a
                // physical line count and excludes any header already consumed. A quoted field
                // holding line breaks makes the two differ.
                LogWarning("Could not parse line {0}", lineNumber);
            }
            
            lineNumber++;
        }

        // The constructor copies every row again. All rows here already have headerCount fields,
        // so InvalidRowLengthException cannot come from this call.
        return new CSV(header, rows);
    }

    /// <summary>
    /// Write the specified CSV document to a stream.
    /// </summary>
    /// <param name="stream">Target stream.</param>
    public void Write(Stream stream) {
        Write(stream, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Write the specified CSV document to a stream.
    /// </summary>
    /// <param name="stream">Target stream.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    public void Write(Stream stream, char textDelimiter) {
        Write(stream, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Write the specified CSV document to a stream.
    /// </summary>
    /// <param name="stream">Target stream.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    /// <param name="fieldDelimiter">Field delimiter to use.</param>
    public void Write(Stream stream, char textDelimiter, 
                      char fieldDelimiter) {
        Write(stream, DEFAULT_INCLUDE_HEADER, textDelimiter, fieldDelimiter);
    }

    /// <summary>
    /// Write the specified CSV document to a stream.
    /// </summary>
    /// <param name="stream">Target stream.</param>
    /// <param name="includeHeader">Whether to include header.</param>
    public void Write(Stream stream, bool includeHeader) {
        Write(stream, includeHeader, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Write the specified CSV document to a stream.
    /// </summary>
    /// <param name="stream">Target stream.</param>
    /// <param name="includeHeader">Whether to include header.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    public void Write(Stream stream, bool includeHeader, char textDelimiter) {
        Write(stream, includeHeader, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Write the specified CSV document to a stream.
    /// </summary>
    /// <param name="stream">Target stream.</param>
    /// <param name="includeHeader">Whether to include header.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    /// <param name="fieldDelimiter">Field delimiter to use.</param>
    public void Write(Stream stream, bool includeHeader, char textDelimiter,
                      char fieldDelimiter) {
        // Left undisposed so the caller's stream stays open. StreamWriter encodes as UTF-8 by
        // default.
        Write(new StreamWriter(stream), includeHeader, textDelimiter,
              fieldDelimiter);
    }

    /// <summary>
    /// Write the specified CSV document to a writer.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    public void Write(TextWriter writer) {
        Write(writer, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Write the specified CSV document to a writer.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    public void Write(TextWriter writer, char textDelimiter) {
        Write(writer, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Write the specified CSV document to a writer.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    /// <param name="fieldDelimiter">Field delimiter to use.</param>
    public void Write(TextWriter writer, char textDelimiter,
                      char fieldDelimiter) {
        Write(writer, DEFAULT_INCLUDE_HEADER, textDelimiter, fieldDelimiter);
    }

    /// <summary>
    /// Write the specified CSV document to a writer.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    /// <param name="includeHeader">Whether to include header.</param>
    public void Write(TextWriter writer, bool includeHeader) {
        Write(writer, includeHeader, DEFAULT_TEXT_DELIMITER);
    }

    /// <summary>
    /// Write the specified CSV document to a writer.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    /// <param name="includeHeader">Whether to include header.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    public void Write(TextWriter writer, bool includeHeader, 
                      char textDelimiter) {
        Write(writer, includeHeader, textDelimiter, DEFAULT_FIELD_DELIMITER);
    }

    /// <summary>
    /// Write the specified CSV document to a writer.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    /// <param name="includeHeader">Whether to include header.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    /// <param name="fieldDelimiter">Field delimiter to use.</param>
    public void Write(TextWriter writer, bool includeHeader, 
                      char textDelimiter, char fieldDelimiter) {
        if (textDelimiter == fieldDelimiter) {
            throw new EqualDelimitersException();
        }

        if (includeHeader) {
            WriteRow(writer, header, textDelimiter, fieldDelimiter);
        }
        // Line breaks go only between records, never after the last one. A header with no rows
        // writes one line with no break. No header and no rows writes nothing at all.
        if (rows.Count > 0) {
            if (includeHeader) {
                // WriteLine emits writer.NewLine. ParseLine reads it back as a record end only
                // when it is LF or CR+LF.
                writer.WriteLine();
            }
            WriteRow(writer, rows[0], textDelimiter, fieldDelimiter);
        }
        for (int i = 1; i < rows.Count; i++) {
            writer.WriteLine();
            WriteRow(writer, rows[i], textDelimiter, fieldDelimiter);
        }

        // The StreamWriter made for a Stream is never disposed, so without this Flush its buffered
        // text might not reach the stream.
        writer.Flush();
    }

    /// <summary>
    /// Write the specified row to a writer.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    /// <param name="row">Row.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    /// <param name="fieldDelimiter">Field delimiter to use.</param>
    private static void WriteRow(TextWriter writer, string[] row, 
                                 char textDelimiter, char fieldDelimiter) {
        if (textDelimiter == fieldDelimiter) {
            throw new EqualDelimitersException();
        }

        // Fields are joined by fieldDelimiter, with none before the first or after the last. An
        // empty row writes nothing.
        if (row.Length > 0) {
            WriteField(writer, row[0], textDelimiter, fieldDelimiter);
        }
        for (int i = 1; i < row.Length; i++) {
            writer.Write(fieldDelimiter);
            WriteField(writer, row[i], textDelimiter, fieldDelimiter);
        }
    }

    /// <summary>
    /// Writes the specified field to a writer.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    /// <param name="field">Field.</param>
    /// <param name="textDelimiter">Text delimiter to use.</param>
    /// <param name="fieldDelimiter">Field delimiter to use.</param>
    private static void WriteField(TextWriter writer, string field, 
                                   char textDelimiter, char fieldDelimiter) {
        // Writes each character into a string in a single iteration,
        // such that the text delimiter is only used for encasing
        // required fields (i.e. fields that contain either delimiter).
        bool containsFieldDelimiter = false;
        // Fields must be non-null, since field.Length is read without a check.
        bool containsTextDelimiter = false;
        // A leading text delimiter is tracked on its own because, left unquoted, ParseLine would
        // take it as the opening of a quoted field.
        bool startsWithTextDelimiter = false;
        char character;

        // Check first character.
        if (field.Length > 0) {
            character = field[0];
            if (character == textDelimiter) {
                startsWithTextDelimiter = true;
            } else if (character == fieldDelimiter || character == NEW_LINE) {
                // A line feed forces quoting just like the field delimiter, since unquoted it
                // would end the record on reading.
                containsFieldDelimiter = true;
            }
        }

        // Check remaining characters.
        for (int i = 1; i < field.Length; i++) {
            character = field[i];

            if (character == textDelimiter) {
                containsTextDelimiter = true;
            } else if (character == fieldDelimiter || character == NEW_LINE) {
                containsFieldDelimiter = true;
            } else {
                continue;
            }

            // If all conditions are met, no need to search further.
            if (containsFieldDelimiter && containsTextDelimiter) {
                // Once both flags are set, the output form is fixed. startsWithTextDelimiter was
                // settled from the first character.
                break;
            }
        }

        // With the default delimiters, the field a"b is written as "a""b" and the field "x as
        // """x". Both read back unchanged.
        if (startsWithTextDelimiter || containsTextDelimiter) {
            // Write field encased in text delimiters,
            // and replace text delimiter in the field with two
            // instances of the text delimiter.
            writer.Write(textDelimiter);
            for (int i = 0; i < field.Length; i++) {
                character = field[i];
                // Each text delimiter is written twice, and ParseLine turns the pair back into
                // one.
                if (character == textDelimiter) {
                    writer.Write(textDelimiter);
                }
                writer.Write(character);
            }
            writer.Write(textDelimiter);
        } else if (containsFieldDelimiter) {
            // Write field encased in text delimiters.
            writer.Write(textDelimiter);
            // The field holds no text delimiter, so nothing needs doubling: a,b is written as
            // "a,b".
            writer.Write(field);
            writer.Write(textDelimiter);
        } else {
            // An empty field writes nothing and reads back as "".
            writer.Write(field);
        }
    }

    /// <summary>
    /// Determines whether the specified value contains the
    /// specified character.
    /// </summary>
    /// <returns><c>true</c> if the specified value contains character; otherwise, <c>false</c>.</returns>
    /// <param name="value">Value.</param>
    /// <param name="character">Character.</param>
    private static bool ContainsCharacter(string value, char character) {
        for (int i = 0; i < value.Length; i++) {
            if (value[i] == character) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Parse a line from a stream reader.
    /// </summary>
    /// <returns>The line.</returns>
    /// <param name="reader">Reader.</param>
    /// <param name="textDelimiter">Text delimiter.</param>
    /// <param name="fieldDelimiter">Field delimiter.</param>
    /// <param name="defaultSize">An estimation of the size of the line, 
    /// used for memory efficiency.</param>
    private static string[] ParseLine(TextReader reader, char textDelimiter,
                                      char fieldDelimiter, int defaultSize) {
        // Null comes back only for a null reader. Read depends on this to reject a missing header.
        if (reader == null) {
            return null;
        }
        if (textDelimiter == fieldDelimiter) {
            throw new EqualDelimitersException();
        }

        // defaultSize is only the initial capacity. The parsed row may be shorter or longer than
        // it.
        List<string> row = new List<string>(defaultSize);
        var builder = new StringBuilder();
        bool inQuote = false;
        bool atFieldStart = true;
        int characterCode;
        char character;
        // Reading one character at a time lets a quoted field span several physical lines. End of
        // input ends the record just as a line break does. An unclosed quote runs to the end of
        // input, so every later line lands in that one field.
        while((characterCode = reader.Read()) != -1) {
            character = (char)characterCode;

            if (character == textDelimiter) {
                // A text delimiter opens a quoted field only as the very first character of a
                // field. After a leading space, as in  "a", it is kept as data, and the field
                // reads back with the space and both delimiters.
                if (atFieldStart) {
                    // Beginning of new field with text delimiter must imply
                    // a beginning of a quoted field.
                    inQuote = true;
                } else if (reader.Peek() == textDelimiter) {
                    // Two adjacent text delimiters mean a single text
                    // delimiter character that is part of the string.
                    builder.Append(textDelimiter);
                    // Consumes the second delimiter so the next pass does not take it as closing
                    // or opening a quote.
                    reader.Read();
                } else if (inQuote) {
                    // Only one text delimiter, but in a quote implies that
                    // the quoted field should be ended.
                    inQuote = false;
                } else {
                    // Only one text delimiter, but not in a formatted field
                    // indicates that the character is part of the data.
                    // Just treat it as a normal character.
                    builder.Append(character);
                }
            } else if (character == fieldDelimiter) {
                if (inQuote) {
                    builder.Append(character);
                } else {
                    row.Add(builder.ToString());
                    builder = new StringBuilder();
                    // The continue below skips the reset of atFieldStart, so it stays true for the
                    // first character of the next field.
                    atFieldStart = true;
                    // Don't lose the flag in case of quotes.
                    // There may be formatted quote text in the field.
                    continue;
                }
            } else if (!inQuote) {
                // A line break ends the record only outside quotes. Inside a quoted field it stays
                // in the value.
                if (EatIfNewLine(character, reader)) {
                    break;
                } else {
                    builder.Append(character);
                }
            } else {
                builder.Append(character);
            }

            // Any character other than an unquoted field delimiter ends the field start, including
            // the opening quote itself.
            atFieldStart = false;
        }
        // The last field is always added, so the result is never empty. A blank line gives a
        // one-element array holding "", and n unquoted field delimiters give n + 1 fields.
        row.Add(builder.ToString());

        return row.ToArray();
    }

    /// <summary>
    /// Returns whether the specified character is a new line character.
    /// Skips a peeked character if it is part of a two character
    /// 
    /// We assume that a new line character is either CR+LF (Carriage Return
    /// and Line Feed), or a single LF. If the character is a CR, and the
    /// next character is LF, then it is CR+LF, so the reader will skip
    /// over the LF.
    /// </summary>
    /// <returns><c>true</c>, if the specified character is a new line character, <c>false</c> otherwise.</returns>
    /// <param name="c">The character to check.</param>
    /// <param name="reader">The reader (assumed character was read from this reader.</param>
    private static bool EatIfNewLine(char c, TextReader reader) {
        // Only LF, or CR followed by LF, counts as a line break. In the CR+LF case the LF is
        // consumed, so it cannot start a second, empty record. A lone CR returns false and stays
        // in the field as data.
        if (c == NEW_LINE) {
            // LF
            return true;
        } else if (c == CARRIAGE_RETURN && reader.Peek() == (int)NEW_LINE) {
            // CR+LF
            reader.Read();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Logs a warning.
    /// </summary>
    /// <param name="format">Format for message.</param>
    /// <param name="args">Message parameters.</param>
    private static void LogWarning(string format, params object[] args) {
        // format uses composite placeholders such as {0}.
        Debug.LogWarning(string.Format(format, args));
    }

    /// <summary>
    /// Class representing a row in a CSV document.
    /// Handles allocations so that the document does not have
    /// to expose internal data.
    /// </summary>
    public struct Row : IEnumerable<string> {
        /// <summary>
        /// The values of the row.
        /// </summary>
        private string[] row;

        /// <summary>
        /// Initializes a new instance of the <see cref="CSV+Row"/> struct with
        /// the specified values.
        /// </summary>
        /// <param name="row">Values.</param>
        public Row(string[] row) {
            // Keeps the array by reference. A default Row has a null array, and its members then
            // throw NullReferenceException.
            this.row = row;
        }

        /// <summary>
        /// Returns an enumerator that iterates through a row.
        /// </summary>
        /// <returns>Enumerator for iterating values in a row.</returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a row.
        /// </summary>
        /// <returns>Enumerator for iterating values in a row.</returns>
        public IEnumerator<string> GetEnumerator() {
            foreach (string item in row) {
                yield return item;
            }
        }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        public string this[int index] {
            get {
                return row[index];
            }
        }

        /// <summary>
        /// Gets the element count of the row.
        /// </summary>
        public int Count {
            get {
                return this.row.Length;
            }
        }

        /// <summary>
        /// Copies the elements of the row to an array.
        /// </summary>
        public string[] ToArray() {
            // Copies so the caller cannot change the document's storage.
            string[] values = new string[this.row.Length];
            System.Array.Copy(this.row, values, this.row.Length);

            return values;
        }

        /// <summary>
        /// Reconstructs the row into textual CSV data.
        /// Somewhat like ToArray() with quotation marks and commas included.
        /// </summary>
        public override string ToString() {
            // Always uses '"' and ',' and quotes every field, whatever delimiters the document was
            // read with. The values a and b"c give "a","b""c". A null value throws.
            var builder = new StringBuilder();
            if (row.Length > 0) {
                builder.Append('\"');
                builder.Append(row[0].Replace("\"", "\"\""));
                builder.Append('\"');
            }
            for (int i = 1; i < row.Length; i++) {
                builder.Append(',');
                builder.Append('\"');
                builder.Append(row[i].Replace("\"", "\"\""));
                builder.Append('\"');
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// The exception that is thrown when delimiters for 
    /// text and fields are both the same.
    /// </summary>
    public class EqualDelimitersException : System.Exception {
        public EqualDelimitersException() 
        : base("Delimiters may not be the same.") {
        }
    }

    /// <summary>
    /// The exception that is thrown when a row does not have
    /// a number of fields equal to that of the header.
    /// </summary>
    public class InvalidRowLengthException : System.Exception {
        public InvalidRowLengthException()
        : base("Row length is invalid.") {
        }
    }

    /// <summary>
    /// The exception that is thrown when a row that is not 
    /// allowed to be null is detected.
    /// </summary>
    public class InvalidRowException : System.Exception {
        public InvalidRowException()
        : base("Row is invalid") {
        }
    }
#endregion
}
