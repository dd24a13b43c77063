/*
 * Keeps an ordered list of strings, each paired with an optional object, and converts the list to
 * and from two text forms. The first form is comma-delimited text with double quotes; the second
 * has one entry per Environment.NewLine. Entries of the form name=value can also be searched and
 * edited by name. The protected Get and GetObject return "" or null for an index out of range.
 * Insert and Delete do nothing for such an index, so most edits need no bounds checks. Exchange
 * and Move index the list directly and so expect valid indexes. StrictDelimiter changes both text
 * conversions: when it is false, spaces and control characters count as separators to trim and as
 * reasons to quote.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace StringList
{
    /// <summary>
    /// One slot of the list; String and Object move together in Exchange, Move and Put.
    /// </summary>
    internal class TStringItem
    {
        public string String;
        public object Object;
    }

    public class TStringList
    {
        private List<TStringItem> mList = new List<TStringItem>();
        /// <summary>
        /// The separator is fixed here and has no setter.
        /// </summary>
        private char mNameValueSeparator = '=';
        private char mDelimiter = ',';
        private char mQuoteChar = '\"';
        private bool mStrictDelimiter = false;


        /// <summary>
        /// Out-of-range indexes return "" instead of throwing, which lets the name and value
        /// helpers run on any index.
        /// </summary>
        protected string Get(int aIndex)
        {
            if (aIndex >= 0 && aIndex < mList.Count)
            {
                return mList[aIndex].String;
            }
            else return "";
        }

        protected object GetObject(int aIndex)
        {
            if (aIndex >= 0 && aIndex < mList.Count)
            {
                return mList[aIndex].Object;
            }
            else return null;
        }

        /// <summary>
        /// Replaces the text at aIndex but keeps the object there, by reading the object, removing
        /// the item and inserting a new one at the same place.
        /// </summary>
        protected void Put(int aIndex, string aString)
        {
            object lObject = GetObject(aIndex);
            Delete(aIndex);
            InsertObject(aIndex, aString, lObject);
        }

        /// <summary>
        /// An entry is quoted if it holds a quote, the delimiter, a NUL or, when not strict, any
        /// character up to space; each quote inside is doubled. For example, entries a b, x"y and c
        /// give "a b","x""y",c.
        /// </summary>
        protected string GetCommaText()
        {
            int lCount = GetCount();
            // A single empty entry must become "" so that reading it back gives one entry, since
            // an empty string reads back as no entries.
            if (lCount == 1 && Get(0) == "")
            {
                return "\"\"";
            }
            else
            {
                string lResultString = "";
                for (int i = 0; i < mList.Count; i++)
                {
                    string lTempString = Get(i);
                    string lString = "";

                    bool lDoQuotes = false;
                    foreach (char ch in lTempString)
                    {
                        if (ch == this.mQuoteChar || ch == this.mDelimiter || (ch == '\0') || (!this.mStrictDelimiter && (ch <= ' ')))
                        {
                            lDoQuotes = true;
                        }
                        if (ch == this.mQuoteChar)
                        {
                            lString += '\"';
                        }
                        lString += ch;
                    }
                    if (lDoQuotes)
                    {
                        lString = '\"' + lString + '\"';
                    }
                    // The delimiter goes before every entry after the first, so an empty entry
                    // keeps its place; only a single empty entry gets the quoted form above.
                    if (i > 0)
                    {
                        lResultString += mDelimiter;
                    }
                    lResultString += lString;
                }
                return lResultString;
            }
        }

        protected int GetCount()
        {
            return mList.Count;
        }

        /// <summary>
        /// Joins entries with Environment.NewLine and adds none after the last entry; an empty list
        /// gives "".
        /// </summary>
        protected string GetText()
        {
            StringBuilder lResultString = new StringBuilder();
            for (int i = 0; i < mList.Count; i++)
            {
                if (i > 0)
                {
                    lResultString.Append(Environment.NewLine);
                }
                lResultString.Append(mList[i].String);
            }
            return lResultString.ToString();
        }

        /// <summary>
        /// Parses comma text into fresh entries. For example, a, "b""c",,d gives a, then b"c, then
        /// an empty entry, then d. A trailing delimiter as in a, adds a final empty entry, and
        /// empty input leaves the list empty.
        /// </summary>
        protected void SetCommaText(string aValue)
        {
            Clear();
            if (aValue != "")
            {
                int lIndex = 0;

                // Leading spaces and control characters are skipped only when not strict.
                if (!this.mStrictDelimiter)
                {

                    while (lIndex < aValue.Length)
                    {
                        if (aValue[lIndex] > ' ')
                        {
                            break;
                        }
                        lIndex++;
                    }
                }


                while (lIndex < aValue.Length)
                {

                    // A quoted entry runs to the next single quote; a doubled quote adds one quote
                    // to the buffer. If no closing quote appears before the end, this entry is
                    // never added.
                    if (aValue[lIndex] == this.mQuoteChar)
                    {
                        lIndex++;

                        string lBuffer = "";

                        while (lIndex < aValue.Length)
                        {
                            try
                            {
                                if (aValue[lIndex] == mQuoteChar)
                                {
                                    // A quote that is last in the text, or not followed by another
                                    // quote, closes the entry; the finally block steps past it.
                                    if (lIndex == (aValue.Length - 1) || (aValue[lIndex + 1] != this.mQuoteChar))
                                    {

                                        Add(lBuffer);
                                        break;
                                    }
                                    else
                                    {
                                        // Steps over the first of a doubled quote here; the
                                        // finally block then steps over the second.
                                        lBuffer = lBuffer + aValue[lIndex];
                                        lIndex++;
                                    }
                                }
                                else
                                {
                                    lBuffer = lBuffer + aValue[lIndex];
                                }
                            }
                            finally { lIndex++; }
                        }
                    }
                    else
                    {
                        // An unquoted entry ends at a NUL or the delimiter or, when not strict, a
                        // control character below space; plain spaces stay inside the entry.
                        int lStart = lIndex;

                        while (lIndex < aValue.Length)
                        {
                            try
                            {
                                char lChar = aValue[lIndex];

                                if (lChar == '\0' || lChar == this.mDelimiter || (!this.mStrictDelimiter && (lChar < ' ')))
                                {
                                    // The terminator is left out of the entry; the finally block
                                    // then steps past it, but leaves a delimiter for the check below.
                                    Add(aValue.Substring(lStart, lIndex - lStart));

                                    break;


                                }
                                else if (lIndex == (aValue.Length - 1))
                                {
                                    // The last char of the text ends an unquoted entry and is kept in
                                    // it; for example "a,b" gives b from this branch.
                                    Add(aValue.Substring(lStart, lIndex - lStart + 1));
                                    break;
                                }
                            }
                            finally
                            {
                                // The index stops on a delimiter so that the delimiter check after
                                // this loop can see and consume it.
                                if (aValue[lIndex] != mDelimiter) lIndex++;
                            }
                        }


                    }

                    // Spaces and control characters between an entry and the next delimiter are
                    // skipped when not strict.
                    if (!mStrictDelimiter)
                    {
                        while (lIndex < aValue.Length)
                        {
                            if (aValue[lIndex] > ' ') break;

                            ++lIndex;
                        }
                    }

                    // Any other character here is not consumed, and the outer loop starts a new
                    // entry at it.
                    if (lIndex < aValue.Length && aValue[lIndex] == mDelimiter)
                    {
                        lIndex++;

                        // The end of the text, or a NUL, right after a delimiter adds an empty entry.
                        if (lIndex == aValue.Length || aValue[lIndex] == '\0') Add("");

                        if (!mStrictDelimiter)
                        {
                            while (lIndex < aValue.Length)
                            {
                                if (aValue[lIndex] > ' ') break;

                                ++lIndex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits on Environment.NewLine of the running platform. A trailing newline adds no empty
        /// last entry, so text ending in a newline gives the same entries as text without it, and
        /// empty text clears the list.
        /// </summary>
        protected void SetText(string aValue)
        {
            Clear();
            string lToken = Environment.NewLine;

            while (aValue != "")
            {
                int lIndex = aValue.IndexOf(lToken);
                if (lIndex > -1)
                {
                    Add(aValue.Substring(0, lIndex));
                    aValue = aValue.Substring(lIndex + lToken.Length);
                }
                else
                {
                    Add(aValue);
                    aValue = "";
                }
            }
        }

        /// <summary>
        /// Returns the index of the new entry, which is always the count before the call.
        /// </summary>
        public int Add(string aString)
        {
            int lIndex = GetCount();
            Insert(lIndex, aString);
            return lIndex;
        }

        public int AddObject(string aString, object aObject)
        {
            int lIndex = GetCount();
            InsertObject(lIndex, aString, aObject);
            return lIndex;
        }

        public void Clear()
        {
            mList.Clear();
        }

        /// <summary>
        /// Indexes outside the list are ignored.
        /// </summary>
        public void Delete(int aIndex)
        {
            if (aIndex >= 0 && aIndex < mList.Count)
            {
                mList.RemoveAt(aIndex);
            }
        }

        /// <summary>
        /// Swaps the contents of the two slots rather than the slots themselves; indexes out of
        /// range throw from the list.
        /// </summary>
        public void Exchange(int aIndex1, int aIndex2)
        {
            if (aIndex1 != aIndex2)
            {
                string lTempString = mList[aIndex1].String;
                object lTempObject = mList[aIndex1].Object;

                mList[aIndex1].String = mList[aIndex2].String;
                mList[aIndex1].Object = mList[aIndex2].Object;

                mList[aIndex2].String = lTempString;
                mList[aIndex2].Object = lTempObject;
            }
        }

        /// <summary>
        /// Compares names after ToLower, so Host=abc matches host. Only an entry with the separator
        /// after at least one character can match, and the first match wins; -1 means none.
        /// </summary>
        public int IndexOfName(string aName)
        {
            string lLowerName = aName.ToLower();
            for (int i = 0; i < mList.Count; i++)
            {
                string lString = Get(i).ToLower();

                int lPosition = lString.IndexOf(mNameValueSeparator);
                if (lPosition > 0)
                {
                    if (lString.Substring(0, lPosition) == lLowerName)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public void Insert(int aIndex, string aString)
        {
            InsertObject(aIndex, aString, null);
        }

        /// <summary>
        /// An index beyond Count is ignored; an index equal to Count appends.
        /// </summary>
        public void InsertObject(int aIndex, string aString, object aObject)
        {
            if (aIndex >= 0 && aIndex <= mList.Count)
            {
                mList.Insert(aIndex, new TStringItem { String = aString, Object = aObject });
            }
        }

        /// <summary>
        /// The new index counts positions after the removal. For example, Move(0, 2) on a, b, c
        /// removes a, leaving b, c, and then inserts it at 2, giving b, c, a.
        /// </summary>
        public void Move(int aCurrentIndex, int aNewIndex)
        {
            if (aCurrentIndex != aNewIndex)
            {
                string lString = mList[aCurrentIndex].String;
                object lObject = mList[aCurrentIndex].Object;

                mList[aCurrentIndex].Object = null;
                Delete(aCurrentIndex);
                InsertObject(aNewIndex, lString, lObject);
            }
        }

        /// <summary>
        /// Returns "" when there is no separator or when the separator is the first character.
        /// </summary>
        public string GetName(int aIndex)
        {
            string lString = Get(aIndex);

            int lIndex = lString.IndexOf(mNameValueSeparator);
            if (lIndex > 0)
            {
                return lString.Substring(0, lIndex);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Cuts the entry after the requested name length plus one for the separator, so Host=abc
        /// read with host gives abc; a missing name or empty value gives "".
        /// </summary>
        public string GetValue(string aName)
        {
            int lIndex = IndexOfName(aName);
            if (lIndex >= 0)
            {
                string lTemp = Get(lIndex);
                if (lTemp.Length > (aName.Length + 1))
                {
                    return lTemp.Substring(aName.Length + 1);
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// A non-empty value replaces the first matching entry in place, keeping its object, or
        /// appends a new entry; an empty value removes the first match. The name is written with
        /// the casing passed in.
        /// </summary>
        public void SetValue(string aName, string aValue)
        {
            int lIndex = IndexOfName(aName);

            if (aValue != "")
            {
                if (lIndex < 0)
                {
                    lIndex = Add("");
                }
                Put(lIndex, aName + mNameValueSeparator + aValue);
            }
            else
            {
                if (lIndex >= 0)
                {
                    Delete(lIndex);
                }
            }
        }

        /// <summary>
        /// Reads the text after the first separator; "" when there is no name before it or nothing
        /// after it.
        /// </summary>
        public string ValueFromIndex(int aIndex)
        {
            string lString = Get(aIndex);

            int lIndex = lString.IndexOf(mNameValueSeparator);
            if (lIndex > 0 && lIndex < lString.Length - 1)
            {
                return lString.Substring(lIndex + 1);
            }
            else
            {
                return "";
            }
        }


        public string this[int aIndex]
        {
            get { return Get(aIndex); }
        }

        public string CommaText
        {
            get { return GetCommaText(); }
            set { SetCommaText(value); }
        }

        public int Count
        {
            get { return GetCount(); }
        }

        /// <summary>
        /// Affects only later CommaText reads and writes; entries already stored are not reparsed.
        /// </summary>
        public bool StrictDelimiter
        {
            get { return mStrictDelimiter; }
            set { mStrictDelimiter = value; }
        }

        public string Text
        {
            get { return GetText(); }
            set { SetText(value); }
        }

    }
}
