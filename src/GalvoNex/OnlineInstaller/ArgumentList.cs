/*
 * Holds named arguments as an ordered list of name-value pairs and renders them in several text
 * forms. Lookups scan the list linearly by name under a caller-chosen StringComparison, which
 * defaults to case-sensitive current culture, and the first match wins. Add and AddArgument can
 * create duplicate names. SetValue, SetArgument, the indexer setter and MergeFrom replace the
 * first match in place or append at the end. The list text forms join each Argument's own
 * rendering with single spaces.
 */
using App.Registry;
using Literals;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace GalvoNex.OnlineInstaller
{
    [Serializable]
    [DataContract]
    public class Argument
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public object Value { get; set; }

        public Argument()
        {
        }

        public Argument(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// A shallow copy: the new Argument refers to the same Value object.
        /// </summary>
        public Argument Clone()
        {
            return new Argument(Name, Value);
        }

        public override string ToString()
        {
            // The largest int is passed as the length limit for ValueFormatter.
            return ToTruncatedString(Int32.MaxValue);
        }

        public virtual string ToTruncatedString(int maxLength)
        {
            return Name + StringResources.Resource9() + ValueFormatter.Format(Value, maxLength);
        }

        /// <summary>
        /// The value is quoted only when its text holds a space or a double quote; for example, a
        /// value a b is quoted and ab is not.
        /// </summary>
        public string ToQuotedString()
        {
            string text = Convert.ToString(Value);
            if (StringExtensions.ContainsChar(text, ' ') || StringExtensions.ContainsChar(text, '"'))
                text = StringExtensions.ToQuoted(text);

            return Name + StringResources.Resource9() + text;
        }

        /// <summary>
        /// One special value renders as the prefix and the name alone, with no separator or value
        /// text.
        /// </summary>
        public string ToPrefixedString()
        {
            string text = Convert.ToString(Value);
            if (text == StringResources.Resource10())
                return StringResources.Resource11() + Name;

            if (StringExtensions.ContainsChar(text, ' ') || StringExtensions.ContainsChar(text, '"'))
                text = StringExtensions.ToQuoted(text);

            return StringResources.Resource11() + Name + StringResources.Resource9() + text;
        }
    }

    [Serializable]
    [DataContract]
    public class ArgumentList : List<Argument>
    {
        public ArgumentList()
        {
        }

        public ArgumentList(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Appends without checking for an existing name, so the same name can appear more than
        /// once.
        /// </summary>
        public void AddArgument(string name, object value)
        {
            Add(new Argument(name, value));
        }

        /// <summary>
        /// An existing argument keeps its place in the list and gets the new value; a missing one
        /// is appended.
        /// </summary>
        public void SetValue(string name, object value, StringComparison comparison = StringComparison.CurrentCulture)
        {
            int index = IndexOfName(name, comparison);

            if (index != -1)
                this[index].Value = value;
            else
                Add(new Argument(name, value));
        }

        /// <summary>
        /// Replaces the whole stored Argument with the caller's instance at the same index, so
        /// later changes to that instance show up in the list.
        /// </summary>
        public void SetArgument(Argument argument, StringComparison comparison = StringComparison.CurrentCulture)
        {
            int index = IndexOfName(argument.Name, comparison);

            if (index != -1)
                this[index] = argument;
            else
                Add(argument);
        }

        /// <summary>
        /// Returns -1 when absent; a null name matches an argument whose Name is null, because
        /// string.Equals treats two nulls as equal.
        /// </summary>
        public int IndexOfName(string name, StringComparison comparison = StringComparison.CurrentCulture)
        {
            for (int i = 0;  i < Count;  i++)
            {
                if (string.Equals(this[i].Name, name, comparison) == true)
                    return i;
            }

            return -1;
        }

        public void AddIfMissing(string name, object value, StringComparison comparison = StringComparison.CurrentCulture)
        {
            if (ContainsName(name, comparison) == false)
                Add(new Argument(name, value));
        }

        public void AddIfMissing(Argument argument, StringComparison comparison = StringComparison.CurrentCulture)
        {
            if (ContainsName(argument.Name, comparison) == false)
                Add(argument);
        }

        public bool ContainsName(string name, StringComparison comparison = StringComparison.CurrentCulture)
        {
            return this.Any(arg => string.Equals(arg.Name, name, comparison));
        }

        /// <summary>
        /// On a miss the ref variable is left unchanged; a null Value becomes an empty string
        /// through Convert.ToString.
        /// </summary>
        public bool TryGetValue(string name, ref string stringValue, StringComparison comparison = StringComparison.CurrentCulture)
        {
            Argument argument = this.FirstOrDefault(arg => string.Equals(arg.Name, name, comparison));
            if (argument != null)
            {
                stringValue = Convert.ToString(argument.Value);
                return true;
            }

            return false;
        }

        public bool TryGetValue(string name, ref object value, StringComparison comparison = StringComparison.CurrentCulture)
        {
            Argument argument = this.FirstOrDefault(arg => string.Equals(arg.Name, name, comparison));
            if (argument != null)
            {
                value = argument.Value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike TryGetValue, the getter throws ObjectNotFoundException for a missing name; the
        /// setter adds or updates through SetValue.
        /// </summary>
        public object this[string name, StringComparison comparison = StringComparison.CurrentCulture]
        {
            get
            {
                object value = null;
                if (TryGetValue(name, ref value, comparison) == true)
                    return value;
                else
                    throw new ObjectNotFoundException(name);
            }
            set
            {
                SetValue(name, value, comparison);
            }
        }

        /// <summary>
        /// String.Compare here is case-sensitive under the current culture, and List.Sort is not
        /// stable, so arguments with equal names may change their relative order.
        /// </summary>
        public void SortByName()
        {
            base.Sort(new Comparison<Argument>((left, right) => { return String.Compare(left.Name, right.Name); }));
        }

        /// <summary>
        /// Each Argument is a new object, but the values are shared with the original list.
        /// </summary>
        public ArgumentList Clone()
        {
            ArgumentList clone = new ArgumentList();
            foreach (Argument argument in this)
                clone.Add(argument.Clone());
            return clone;
        }

        public override string ToString()
        {
            return ToTruncatedString(Int32.MaxValue);
        }

        /// <summary>
        /// The limit goes to each argument separately, so the joined line can be longer; three
        /// arguments limited to 50 each can give a line of about 150 characters plus spaces.
        /// </summary>
        public virtual string ToTruncatedString(int maxLineLength)
        {
            StringBuilder buff = new StringBuilder();

            foreach (Argument argument in this)
            {
                if (buff.Length > 0)
                    buff.Append(' ');
                buff.Append(argument.ToTruncatedString(maxLineLength));
            }

            return buff.ToString();
        }

        /// <summary>
        /// Arguments whose values ValueFormatter does not count as printable are left out, and each
        /// remaining one takes its own line.
        /// </summary>
        public string ToMultilineString()
        {
            StringBuilder buff = new StringBuilder();
            foreach (Argument argument in this)
            {
                if (ValueFormatter.IsPrintable(argument.Value) == false)
                    continue;

                if (buff.Length > 0)
                    buff.AppendLine();
                buff.Append(argument.Name);
                buff.Append(StringResources.Resource12());
                buff.Append(StringExtensions.JoinSentences(Convert.ToString(argument.Value), StringResources.Resource13()));
            }

            return buff.ToString();
        }

        /// <summary>
        /// The prefix comes before every argument, the first one included.
        /// </summary>
        public string ToQuotedString(string prefix = "")
        {
            StringBuilder buff = new StringBuilder();

            foreach (Argument argument in this)
            {
                if (buff.Length > 0)
                    buff.Append(' ');
                buff.Append(prefix).Append(argument.ToQuotedString());
            }

            return buff.ToString();
        }

        public string ToPrefixedString()
        {
            StringBuilder buff = new StringBuilder();

            foreach (Argument argument in this)
            {
                if (buff.Length > 0)
                    buff.Append(' ');
                buff.Append(argument.ToPrefixedString());
            }

            return buff.ToString();
        }

        /// <summary>
        /// Incoming arguments are stored by reference, not cloned. Merging [b=2, a=3] into [a=1]
        /// gives [a=3, b=2], where a keeps its first position.
        /// </summary>
        public void MergeFrom(ArgumentList arguments, StringComparison comparison = StringComparison.CurrentCulture)
        {
            foreach (Argument argument in arguments)
                SetArgument(argument, comparison);
        }
    }
}
