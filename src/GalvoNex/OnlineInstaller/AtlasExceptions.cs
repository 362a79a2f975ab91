/*
 * Defines a set of serializable exceptions, all derived from ArgumentedException, for missing
 * files, bad arguments, wrong data types, unexpected enum values, locks, existing or missing
 * objects, undeletable objects, parse errors, rights, over-long strings and version mismatches.
 * Most constructors build the message by passing a resource text and the supplied values to
 * Translator.TranslateFormat or TranslateText. They then record the same values in the exception's
 * Data dictionary under resource-text keys, so handlers can read them without parsing the message.
 * Overloads that take a caller's Msg either pass it to the base as given, format it, or insert it
 * into a resource template. ParseException and ObjectsNotDeletableException read their own Data
 * entries back through properties, so those keys must match what the constructors store.
 */
using System;
using System.Collections.Generic;
using App.Registry;
using Literals;


namespace GalvoNex.OnlineInstaller
{
    /// <summary>
    /// Exception for a file path that could not be found; every overload that takes a path also
    /// records it in Data.
    /// </summary>
    [Serializable]
    public class FileNotFoundArgException : ArgumentedException
    {
        /// <summary>
        /// Without a path, the message is only the translated fixed resource text and nothing is
        /// added to Data.
        /// </summary>
        public FileNotFoundArgException(params Argument[] arguments)
          : base(
            Translator.TranslateText(StringResources.Resource385()),
            arguments
          )
        {
        }




        /// <summary>
        /// The path becomes the first format argument of the Resource386 template.
        /// </summary>
        public FileNotFoundArgException(
          string FilePath,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource386(),
              new object[] { FilePath }
            ), 
            arguments
          )
        {
            // The Data entry uses the path itself as both key and value, so a handler must already
            // know the path to look the entry up.
            this.AddDataEntry(FilePath, FilePath);
        }




        /// <summary>
        /// Builds the same message as the path-only overload, and passes the inner exception to the
        /// base so the cause stays attached.
        /// </summary>
        public FileNotFoundArgException(
          string FilePath,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource386(),
              new object[] { FilePath }
            ),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(FilePath, FilePath);
        }

        /// <summary>
        /// Msg replaces the resource text here: it is the template handed to TranslateFormat, with
        /// FilePath as its only argument.
        /// </summary>
        public FileNotFoundArgException(
          string FilePath,
          string Msg,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              Msg,
              new object[] { FilePath }
            ),
            arguments
          )
        {
            this.AddDataEntry(FilePath, FilePath);
        }



        /// <summary>
        /// Unlike the overload above, Msg is not the template here; it is the second argument of
        /// the fixed Resource387 template, after the path.
        /// </summary>
        public FileNotFoundArgException(
          string FilePath,
          Exception InnerException,
          string Msg,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource387(),
              new object[] { FilePath, Msg }
            ),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(FilePath, FilePath);
        }







        /// <summary>
        /// Deserialization constructor. This type keeps no fields of its own, so restoring the
        /// message, inner exception and Data is left entirely to the base class.
        /// </summary>
        protected FileNotFoundArgException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }





    }



    /// <summary>
    /// Exception for an invalid argument; each overload records the argument name, value and
    /// description in Data as far as the caller supplies them.
    /// </summary>
    [Serializable]
    public class InvalidArgumentException : ArgumentedException
    {
        /// <summary>
        /// Only the translated fixed text is used, and Data gets no entries.
        /// </summary>
        public InvalidArgumentException(params Argument[] arguments)
          : base(
            Translator.TranslateText(StringResources.Resource388()),
            arguments
          )
        {
        }

        /// <summary>
        /// The name goes into the message and into Data under the Resource390 key, which the other
        /// exceptions in this file use for a description or domain.
        /// </summary>
        public InvalidArgumentException(
          string ArgumentName,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource389(), new object[] { ArgumentName }),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), ArgumentName);
        }

        /// <summary>
        /// Exception is more specific than object, so a call with a name and an Exception binds
        /// here rather than to the name-and-value overload; an exception object cannot be reported
        /// as the invalid value that way.
        /// </summary>
        public InvalidArgumentException(
          string ArgumentName,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource389(), new object[] { ArgumentName }),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), ArgumentName);
        }

        /// <summary>
        /// The value appears twice: as ValueFormatter.Format output (with int.MaxValue as its
        /// second argument) in the message, and as the raw object in Data under Resource58, so a
        /// handler gets the original object rather than its text.
        /// </summary>
        public InvalidArgumentException(
          string ArgumentName,
          object Value,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource391(),
              new object[] { ArgumentName, ValueFormatter.Format(Value, int.MaxValue) }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), ArgumentName);
            this.AddDataEntry(StringResources.Resource58(), Value);
        }

        /// <summary>
        /// Template Resource392 receives name, formatted value and description, in that order; the
        /// description is also stored under Resource393.
        /// </summary>
        public InvalidArgumentException(
          string ArgumentName,
          object Value,
          string ArgumentDescription,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource392(),
              new object[] { ArgumentName, ValueFormatter.Format(Value, int.MaxValue), ArgumentDescription }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), ArgumentName);
            this.AddDataEntry(StringResources.Resource58(), Value);
            this.AddDataEntry(StringResources.Resource393(), ArgumentDescription);
        }

        /// <summary>
        /// Same message and Data as the name-and-value overload, with the inner exception attached.
        /// </summary>
        public InvalidArgumentException(
          string ArgumentName,
          object Value,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource391(),
              new object[] { ArgumentName, ValueFormatter.Format(Value, int.MaxValue) }
            ),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), ArgumentName);
            this.AddDataEntry(StringResources.Resource58(), Value);
        }

        /// <summary>
        /// Combines the description template Resource392 with an inner exception; Data gets the
        /// same three entries as the overload without one.
        /// </summary>
        public InvalidArgumentException(
          string ArgumentName,
          object Value,
          string ArgumentDescription,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource392(),
              new object[] { ArgumentName, ValueFormatter.Format(Value, int.MaxValue), ArgumentDescription }
            ),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), ArgumentName);
            this.AddDataEntry(StringResources.Resource58(), Value);
            this.AddDataEntry(StringResources.Resource393(), ArgumentDescription);
        }







        /// <summary>
        /// Deserialization constructor; all state comes back through the base class.
        /// </summary>
        protected InvalidArgumentException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }





    }



    /// <summary>
    /// Exception for data of an unexpected type. The overloads differ in whether the expected type
    /// comes as a Type or as text, and whether the offending value itself is known.
    /// </summary>
    [Serializable]
    public class InvalidDataTypeException : ArgumentedException
    {
        /// <summary>
        /// Name is read from both Type arguments while the base-constructor arguments are built, so
        /// null for either throws NullReferenceException before the exception exists. The message
        /// gets the expected type name, the description and the wrong type name; Data keeps the
        /// Type objects themselves.
        /// </summary>
        public InvalidDataTypeException(
          string DataDescription,
          Type DataType,
          Type WrongDataType,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource394(),
              new object[] { DataType.Name, DataDescription, WrongDataType.Name }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), DataDescription);
            this.AddDataEntry(StringResources.Resource395(), DataType);
            this.AddDataEntry(StringResources.Resource396(), WrongDataType);
        }


        /// <summary>
        /// A null Value is shown with a fixed resource text in place of a type name. DataType must
        /// still be non-null.
        /// </summary>
        public InvalidDataTypeException(
          string DataDescription,
          object Value,
          Type DataType,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource397(),
              new object[]
              {
                ValueFormatter.Format(Value, int.MaxValue),
                DataDescription,
                DataType.Name,
                Value == null ? StringResources.Resource133() : Value.GetType().Name
              }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), DataDescription);
            this.AddDataEntry(StringResources.Resource58(), Value);
            this.AddDataEntry(StringResources.Resource395(), DataType);
        }


        /// <summary>
        /// Uses the same four message arguments as the overload above, but template Resource398,
        /// and attaches the inner exception.
        /// </summary>
        public InvalidDataTypeException(
          string DataDescription,
          object Value,
          Type DataType,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource398(),
              new object[]
              {
                ValueFormatter.Format(Value, int.MaxValue),
                DataDescription,
                DataType.Name,
                Value == null ? StringResources.Resource133() : Value.GetType().Name
              }
            ),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), DataDescription);
            this.AddDataEntry(StringResources.Resource58(), Value);
            this.AddDataEntry(StringResources.Resource395(), DataType);
        }


        /// <summary>
        /// Only the actual type name and the description reach the message; no expected type is
        /// named. Example: Value 42 gives "Int32" as the first argument, while a null Value gives
        /// the Resource133 text instead.
        /// </summary>
        public InvalidDataTypeException(
          string DataDescription,
          object Value,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource399(),
              new object[]
              {
                Value == null ? StringResources.Resource133() : Value.GetType().Name,
                DataDescription
              }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), DataDescription);
            this.AddDataEntry(StringResources.Resource58(), Value);
        }

        /// <summary>
        /// The expected type is given as free text and appears only in the message; unlike the Type
        /// overloads, it is not stored in Data.
        /// </summary>
        public InvalidDataTypeException(
          string DataDescription,
          object Value,
          string ExpectedTypeDescription,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource400(),
              new object[]
              {
                Value == null ? StringResources.Resource133() : Value.GetType().Name,
                DataDescription,
                ExpectedTypeDescription
              }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), DataDescription);
            this.AddDataEntry(StringResources.Resource58(), Value);
        }


        /// <summary>
        /// Msg is passed to the base as given, without translation or Data entries.
        /// </summary>
        public InvalidDataTypeException(
          string Msg,
          params Argument[] arguments
        )
          : base(Msg, arguments)
        {
        }

        /// <summary>
        /// Exception is more specific than object, so a (string, Exception) call binds here rather
        /// than to the description-and-value overload; Msg is passed untranslated.
        /// </summary>
        public InvalidDataTypeException(
          string Msg,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(Msg, InnerException, arguments)
        {
        }






        /// <summary>
        /// Deserialization constructor; no state of its own to restore.
        /// </summary>
        protected InvalidDataTypeException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }







    }



    /// <summary>
    /// Nutzbar, wenn ein Enum für einen SwitchZweig unerwartet oder unbekannt ist.
    /// </summary> 
    [Serializable]
    public class InvalidEnumValueException : ArgumentedException
    {
        /// <summary>
        /// The domain is derived from the enum's type name through LowerFirstInvariant and stored
        /// under Resource390, while the value goes under Resource402. Value must be non-null,
        /// because GetType is called on it while the base arguments are built. Resource401 gets
        /// value, domain and type name in the same order as in the Domain overload, so the two
        /// differ only in where the domain comes from.
        /// </summary>
        public InvalidEnumValueException(
          Enum Value,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource401(),
              new object[]
              {
                Value,
                Value.GetType().Name.LowerFirstInvariant(),
                Value.GetType().Name
              }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), Value.GetType().Name.LowerFirstInvariant());
            this.AddDataEntry(StringResources.Resource402(), Value);
        }

        /// <summary>
        /// Same template and Data keys as the overload above, but with the caller's Domain in place
        /// of the derived one.
        /// </summary>
        public InvalidEnumValueException(
          string Domain,
          Enum Value,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource401(),
              new object[] { Value, Domain, Value.GetType().Name }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), Domain);
            this.AddDataEntry(StringResources.Resource402(), Value);
        }

        /// <summary>
        /// Reports a pair of values. Template Resource403 gets each value's type name before the
        /// value, with the domain between the pairs, and the second value is stored under
        /// Resource404. Both enums must be non-null, because GetType is called on each.
        /// </summary>
        public InvalidEnumValueException(
          string Domain,
          Enum Value,
          Enum ValueNew,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource403(),
              new object[]
              {
                Value.GetType().Name,
                Value,
                Domain,
                ValueNew.GetType().Name,
                ValueNew
              }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), Domain);
            this.AddDataEntry(StringResources.Resource402(), Value);
            this.AddDataEntry(StringResources.Resource404(), ValueNew);
        }

        /// <summary>
        /// ExpectedTypeDescription is stored under Resource393, the key used for descriptions and
        /// free messages elsewhere in this file.
        /// </summary>
        public InvalidEnumValueException(
          string Domain,
          Enum Value,
          string ExpectedTypeDescription,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource405(),
              new object[]
              {
                Value,
                Domain,
                Value.GetType().Name,
                ExpectedTypeDescription
              }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource390(), Domain);
            this.AddDataEntry(StringResources.Resource402(), Value);
            this.AddDataEntry(StringResources.Resource393(), ExpectedTypeDescription);
        }


        /// <summary>
        /// Msg goes to the base untranslated, and no Data entries are added.
        /// </summary>
        public InvalidEnumValueException(
          string Msg,
          params Argument[] arguments
        )
          : base(Msg, arguments)
        {
        }




        public InvalidEnumValueException(
          string Msg,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(Msg, InnerException, arguments)
        {
        }




        /// <summary>
        /// Deserialization constructor; the base class restores message, inner exception and Data.
        /// </summary>
        protected InvalidEnumValueException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }







    }



    /// <summary>
    /// Exception for lock failures. Every constructor takes the message from the caller and passes
    /// it on without translation.
    /// </summary>
    [Serializable]
    public class LockException : ArgumentedException
    {
        public LockException(
          string Msg,
          params Argument[] arguments
        )
          : base(Msg, arguments)
        {
        }

        /// <summary>
        /// The Data key is the caller's ObjectName rather than a resource text, so handlers must
        /// know that name to find the object.
        /// </summary>
        public LockException(
          string Msg,
          string ObjectName,
          object Object,
          params Argument[] arguments
        )
          : base(Msg, arguments)
        {
            this.AddDataEntry(ObjectName, Object);
        }



        public LockException(
          string Msg,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(Msg, InnerException, arguments)
        {
        }









        /// <summary>
        /// This deserialization constructor is public, unlike most in this file, so it can also be
        /// called directly.
        /// </summary>
        public LockException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }





    }



    /// <summary>
    /// Exception for an object that already exists; overloads with an object record it under
    /// Resource408.
    /// </summary>
    [Serializable]
    public class ObjectExistsException : ArgumentedException
    {
        /// <summary>
        /// Uses the same translated fixed text as the inner-exception overload below, without a
        /// cause.
        /// </summary>
        public ObjectExistsException(params Argument[] arguments)
          : base(
            Translator.TranslateText(StringResources.Resource406()),
            arguments
          )
        {
        }


        public ObjectExistsException(
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateText(StringResources.Resource406()),
            InnerException,
            arguments
          )
        {
        }


        /// <summary>
        /// Object must be non-null, since its type name is read while the message arguments are
        /// built. The message gets the object itself, not ValueFormatter output as in the
        /// description overloads.
        /// </summary>
        public ObjectExistsException(
          object Object,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource407(), new object[] { Object.GetType().Name, Object }),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource408(), Object);
        }

        public ObjectExistsException(
          string ObjectDescription,
          object Object,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource409(),
              new object[]
              {
                Object.GetType().Name,
                ValueFormatter.Format(Object, int.MaxValue),
                ObjectDescription
              }
            ),
            arguments
          )
        {
            // These entries use Data.Add rather than AddDataEntry. IDictionary.Add throws
            // ArgumentException when a key is already present, so this constructor needs both keys
            // unused when it runs.
            this.Data.Add(StringResources.Resource390(), ObjectDescription);
            this.Data.Add(StringResources.Resource408(), Object);
        }


        /// <summary>
        /// Msg becomes the fourth argument of template Resource410, after type name, formatted
        /// object and description. It is not stored in Data.
        /// </summary>
        public ObjectExistsException(
          string ObjectDescription,
          object Object,
          string Msg,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource410(),
              new object[]
              {
                Object.GetType().Name,
                ValueFormatter.Format(Object, int.MaxValue),
                ObjectDescription,
                Msg
              }
            ),
            arguments
          )
        {
            this.Data.Add(StringResources.Resource390(), ObjectDescription);
            this.Data.Add(StringResources.Resource408(), Object);
        }



        /// <summary>
        /// Object must be non-null, for the same GetType reason as the single-object overload; its
        /// Data entry is also added with Data.Add.
        /// </summary>
        public ObjectExistsException(
          object Object,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource407(), new object[] { Object.GetType().Name, Object }),
            InnerException,
            arguments
          )
        {
            this.Data.Add(StringResources.Resource408(), Object);
        }



        /// <summary>
        /// The only overload here that passes neither a translated text nor an Argument array: Msg
        /// goes to the base as given.
        /// </summary>
        public ObjectExistsException(
          string Msg
        )
          : base(Msg)
        {
        }


        protected ObjectExistsException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }





    }



    /// <summary>
    /// Exception for an object that could not be found; overloads with an object record it under
    /// Resource408.
    /// </summary>
    [Serializable]
    public class ObjectNotFoundException : ArgumentedException
    {
        public ObjectNotFoundException(
          params Argument[] arguments
        )
          : base(
            Translator.TranslateText(StringResources.Resource411()),
            arguments
          )
        {
        }

        /// <summary>
        /// The object is inserted into the Resource412 template as given; this overload calls
        /// nothing on Object itself.
        /// </summary>
        public ObjectNotFoundException(
          object Object,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource412(), new object[] { Object }),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource408(), Object);
        }

        public ObjectNotFoundException(
          object Object,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource412(), new object[] { Object }),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource408(), Object);
        }

        /// <summary>
        /// Msg is a pattern formatted with SafeFormat and the object as its only argument, and it
        /// is not translated. The overload that also takes an inner exception instead puts Msg
        /// inside a translated resource template.
        /// </summary>
        public ObjectNotFoundException(
          object Object,
          string Msg,
          params Argument[] arguments
        )
          : base(
            Msg.SafeFormat(new object[] { Object }),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource408(), Object);
        }

        /// <summary>
        /// Template Resource413 receives the object first and Msg second; Msg is not stored in
        /// Data.
        /// </summary>
        public ObjectNotFoundException(
          object Object,
          Exception InnerException,
          string Msg,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource413(), new object[] { Object, Msg }),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource408(), Object);
        }







        /// <summary>
        /// Deserialization constructor; state is restored by the base class.
        /// </summary>
        protected ObjectNotFoundException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }





    }



    /// <summary>
    /// Exception for one or more objects that could not be deleted. Every constructor that takes
    /// objects stores them under Resource416, the key AffectedObjects reads.
    /// </summary>
    [Serializable]
    public class ObjectsNotDeletableException : ArgumentedException
    {
        //--------------------- Properties -------------------------

        public IEnumerable<object> AffectedObjects
        {
            get
            {
                // Single-object constructors store a one-element List and sequence constructors
                // store the caller's sequence, so the cast succeeds for both. Any other type
                // stored under this key would make it throw InvalidCastException.
                return (IEnumerable<object>)Data[StringResources.Resource416()];
            }
        }

        //---------------------- Constructors -----------------------

        public ObjectsNotDeletableException(
          params Argument[] arguments
        )
          : base(
            Translator.TranslateText(StringResources.Resource414()),
            arguments
          )
        {
        }


        /// <summary>
        /// The object is wrapped in a new list so AffectedObjects yields a sequence here too.
        /// Example: one object X is stored as a list holding only X.
        /// </summary>
        public ObjectsNotDeletableException(
          object Object,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource415(), new object[] { Object }),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource416(), new List<object>() { Object });
        }


        public ObjectsNotDeletableException(
          object Object,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource415(), new object[] { Object }),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource416(), new List<object>() { Object });
        }


        /// <summary>
        /// Msg is a SafeFormat pattern with the object as its only argument, and it is not
        /// translated.
        /// </summary>
        public ObjectsNotDeletableException(
            object Object,
            string Msg,
            params Argument[] arguments
          )
            : base(
              Msg.SafeFormat(new object[] { Object }),
              arguments
            )
        {
            this.AddDataEntry(StringResources.Resource416(), new List<object>() { Object });
        }



        /// <summary>
        /// The message lists the objects through EnumerableExtensions.Join, with the Resource136
        /// and Resource318 texts, false and null as its other arguments. The caller's sequence
        /// itself is stored, not a list made from it, so a lazily evaluated sequence is enumerated
        /// again when AffectedObjects is read and may yield other items than the message shows.
        /// </summary>
        public ObjectsNotDeletableException(
          IEnumerable<object> Objects,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource417(),
              new object[] { EnumerableExtensions.Join(Objects, StringResources.Resource136(), StringResources.Resource318(), false, null) }
            ),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource416(), Objects);
        }

        public ObjectsNotDeletableException(
          IEnumerable<object> Objects,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource417(),
              new object[] { EnumerableExtensions.Join(Objects, StringResources.Resource136(), StringResources.Resource318(), false, null) }
            ),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource416(), Objects);
        }

        /// <summary>
        /// Msg is formatted with SafeFormat, with the joined object text as its only argument, and
        /// is not translated.
        /// </summary>
        public ObjectsNotDeletableException(
          IEnumerable<object> Objects,
          Exception InnerException,
          string Msg,
          params Argument[] arguments
        )
          : base(
            Msg.SafeFormat(
              new object[] { EnumerableExtensions.Join(Objects, StringResources.Resource136(), StringResources.Resource318(), false, null) }
            ),
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource416(), Objects);
        }








        /// <summary>
        /// Deserialization constructor; AffectedObjects afterwards sees whatever Data the base
        /// class restores.
        /// </summary>
        protected ObjectsNotDeletableException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }







    }



    /// <summary>
    /// Nutzbar, wenn beim Parsen einer Zeichenkette ein Fehler aufgetreten ist.
    /// Der Index kann 0-basiert oder ein Zeilennummer sein.
    /// </summary> 
    [Serializable]
    public class ParseException : ArgumentedException
    {
        /// <summary>
        /// Only the translated fixed text is set. Data gets no line or index, so ErrorContext
        /// returns null for this exception.
        /// </summary>
        public ParseException(params Argument[] arguments)
          : base(
            Translator.TranslateText(StringResources.Resource418()),
            arguments
          )
        {
        }
        /// <summary>
        /// The message receives Line after Ellipsize(200), while Data keeps the full Line under
        /// Resource420 and StartIndex under Resource421, the pair ErrorContext reads.
        /// </summary>
        public ParseException(
          string Line,
          int StartIndex,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource419(), new object[] { Line.Ellipsize(200), StartIndex }),
            arguments
          )
        {
            this.Data.Add(StringResources.Resource420(), Line);
            // StartIndex is stored as a boxed int; ErrorContext unboxes it with an (int) cast,
            // which only works for that exact type.
            this.Data.Add(StringResources.Resource421(), StartIndex);
        }


        public ParseException(
          string Line,
          int StartIndex,
          string Msg,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource422(), new object[] { Line.Ellipsize(200), StartIndex, Msg }),
            arguments
          )
        {
            this.Data.Add(StringResources.Resource420(), Line);
            this.Data.Add(StringResources.Resource421(), StartIndex);
            // Msg is stored under Resource393, which the Message property prefers over its default
            // text.
            this.Data.Add(StringResources.Resource393(), Msg);
        }


        /// <summary>
        /// With an inner exception attached, the Message property joins the inner exception's
        /// message with the Msg stored below.
        /// </summary>
        public ParseException(
          string Line,
          int StartIndex,
          string Msg,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource422(), new object[] { Line.Ellipsize(200), StartIndex, Msg }),
            InnerException,
            arguments
          )
        {
            this.Data.Add(StringResources.Resource420(), Line);
            this.Data.Add(StringResources.Resource421(), StartIndex);
            this.Data.Add(StringResources.Resource393(), Msg);
        }



        /// <summary>
        /// Template Resource423 receives line, start, row, end and message in that order; RowIndex
        /// and EndIndex get their own keys, Resource424 and Resource425.
        /// </summary>
        public ParseException(
          string Line,
          int StartIndex,
          int RowIndex,
          int EndIndex,
          string Msg,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource423(),
              new object[]
              {
                Line.Ellipsize(200),
                StartIndex,
                RowIndex,
                EndIndex,
                Msg
              }
            ),
            arguments
          )
        {
            this.Data.Add(StringResources.Resource420(), Line);
            this.Data.Add(StringResources.Resource421(), StartIndex);
            this.Data.Add(StringResources.Resource424(), RowIndex);
            this.Data.Add(StringResources.Resource425(), EndIndex);
            this.Data.Add(StringResources.Resource393(), Msg);
        }


        public ParseException(
          string Line,
          int StartIndex,
          int RowIndex,
          int EndIndex,
          string Msg,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource423(),
              new object[]
              {
                Line.Ellipsize(200),
                StartIndex,
                RowIndex,
                EndIndex,
                Msg
              }
            ),
            InnerException,
            arguments
          )
        {
            this.Data.Add(StringResources.Resource420(), Line);
            this.Data.Add(StringResources.Resource421(), StartIndex);
            this.Data.Add(StringResources.Resource424(), RowIndex);
            this.Data.Add(StringResources.Resource425(), EndIndex);
            this.Data.Add(StringResources.Resource393(), Msg);
        }


        /// <summary>
        /// This overload stores Line under Resource119 rather than Resource420 and Msg under
        /// Resource427 rather than Resource393, and has no start index. ErrorContext therefore
        /// returns null, and Message does not pick up Msg. Line enters the message without
        /// Ellipsize, and Index shares the Resource425 key that EndIndex uses elsewhere.
        /// </summary>
        public ParseException(
          string Line,
          int RowIndex,
          int Index,
          string Msg,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource426(), new object[] { Line, RowIndex, Index, Msg }),
            arguments
          )
        {
            this.Data.Add(StringResources.Resource119(), Line);
            this.Data.Add(StringResources.Resource424(), RowIndex);
            this.Data.Add(StringResources.Resource425(), Index);
            this.Data.Add(StringResources.Resource427(), Msg);
        }


        /// <summary>
        /// Same keys and template as the overload above, so the same ErrorContext and Message
        /// behaviour applies; the inner exception is attached.
        /// </summary>
        public ParseException(
          string Line,
          int RowIndex,
          int Index,
          string Msg,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource426(), new object[] { Line, RowIndex, Index, Msg }),
            InnerException,
            arguments
          )
        {
            this.Data.Add(StringResources.Resource119(), Line);
            this.Data.Add(StringResources.Resource424(), RowIndex);
            this.Data.Add(StringResources.Resource425(), Index);
            this.Data.Add(StringResources.Resource427(), Msg);
        }




        /// <summary>
        /// ErrorContext and Message read only Data and InnerException, so after deserialization
        /// they depend on the base class restoring those.
        /// </summary>
        protected ParseException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }







        /// <summary>
        /// Returns the part of the stored line that TakeLeft gives for the error index, followed by
        /// the Resource428 marker. It returns null when either Data entry is missing, the line
        /// fails HasText, or the index fails IsBetween(0, line.Length).
        /// </summary>
        public string ErrorContext
        {
            get
            {
                if (this.Data.Contains(StringResources.Resource420()) && this.Data.Contains(StringResources.Resource421()))
                {
                    // The cast assumes a string was stored under Resource420; anything else there
                    // would throw InvalidCastException.
                    string line = (string)this.Data[StringResources.Resource420()];

                    int pErrorIndex = (int)this.Data[StringResources.Resource421()];

                    // Both checks run before TakeLeft, so an index that IsBetween rejects leads to
                    // null instead of being passed to TakeLeft.
                    if (line.HasText() && pErrorIndex.IsBetween(0, line.Length))
                        return line.TakeLeft(pErrorIndex) + StringResources.Resource428();
                }

                return null;
            }
        }



        /// <summary>
        /// Not declared override, so it hides Exception.Message. Only code that reads it through a
        /// ParseException reference gets this text; through an Exception reference it gets the
        /// message built in the constructor.
        /// </summary>
        public string Message
        {
            get
            {
                // Starts from the Resource15 text and replaces it with the Msg stored under
                // Resource393, if one of the Msg-taking constructors with a start index stored
                // one.
                string defaultMsg = StringResources.Resource15();

                if (this.Data.Contains(StringResources.Resource393()))
                    defaultMsg = (string)this.Data[StringResources.Resource393()];

                // With an inner exception, the inner exception's FormatMessage result and
                // defaultMsg are joined by JoinNonBlank with the Resource27 text, and the branches
                // below are skipped.
                if (this.InnerException != null)
                {
                    return StringResources.Resource27().JoinNonBlank(
                      new object[] { this.InnerException.FormatMessage(), defaultMsg }
                    );
                }

                if (defaultMsg.HasText())
                    return defaultMsg;

                // Reached only when there is no inner exception and defaultMsg fails HasText.
                return this.FormatMessage();
            }
        }



    }


    /// <summary>
    /// Exception for missing rights. Constructors that take a Msg store it under Resource383 in
    /// addition to using it as the message.
    /// </summary>
    [Serializable]
    public class RightException : ArgumentedException
    {
        /// <summary>
        /// Only the translated fixed text is set, and Data gets no entries.
        /// </summary>
        public RightException(params Argument[] arguments)
          : base(
            Translator.TranslateText(StringResources.Resource429()),
            arguments
          )
        {
        }

        /// <summary>
        /// Msg is passed untranslated and also stored under Resource383, so handlers can read it
        /// from Data.
        /// </summary>
        public RightException(
          string Msg,
          params Argument[] arguments
        )
          : base(
            Msg,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource383(), Msg);
        }



        /// <summary>
        /// AdditionalInfo only goes to Data under Resource384; it does not appear in the message.
        /// </summary>
        public RightException(
          string Msg,
          string AdditionalInfo,
          params Argument[] arguments
        )
          : base(
            Msg,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource383(), Msg);
            this.AddDataEntry(StringResources.Resource384(), AdditionalInfo);
        }


        /// <summary>
        /// Same Data entry as the Msg-only overload, with the inner exception attached.
        /// </summary>
        public RightException(
          string Msg,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(
            Msg,
            InnerException,
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource383(), Msg);
        }







        /// <summary>
        /// Public deserialization constructor; state is restored by the base class.
        /// </summary>
        public RightException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }





    }



    /// <summary>
    /// Exception for a string longer than allowed; overloads with a value store it under
    /// Resource431 and the limit under Resource432.
    /// </summary>
    [Serializable]
    public class StringTooLongException : ArgumentedException
    {



        /// <summary>
        /// The full Value enters the Resource430 message, unlike ParseException, which shortens its
        /// line first.
        /// </summary>
        public StringTooLongException(

          string Value,
          int MaxLength,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource430(),
              new object[] { Value, MaxLength }
            ),
            arguments
          )
        {
            this.Data.Add(StringResources.Resource431(), Value);
            this.Data.Add(StringResources.Resource432(), MaxLength);
        }




        /// <summary>
        /// The description is the first parameter but the second template argument: Resource433
        /// receives value, description and maximum, in that order. The description is also stored
        /// under Resource390.
        /// </summary>
        public StringTooLongException(
          string ValueDescription,
          string Value,
          int MaxLength,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(
              StringResources.Resource433(),
              new object[] { Value, ValueDescription, MaxLength }
            ),
            arguments
          )
        {
            this.Data.Add(StringResources.Resource390(), ValueDescription);
            this.Data.Add(StringResources.Resource431(), Value);
            this.Data.Add(StringResources.Resource432(), MaxLength);
        }





        /// <summary>
        /// Msg is passed untranslated, and no Data entries are added.
        /// </summary>
        public StringTooLongException(
          string Msg,
          params Argument[] arguments
        )
          : base(Msg, arguments)
        {
        }



        /// <summary>
        /// Msg and inner exception go to the base; no Data entries are added.
        /// </summary>
        public StringTooLongException(
          string Msg,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(Msg, InnerException, arguments)
        {
        }



        /// <summary>
        /// Deserialization constructor; nothing beyond the base state to restore.
        /// </summary>
        protected StringTooLongException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }


    }




    /// <summary>
    /// Exception for a version that differs from the expected one. Overloads with versions store
    /// kind, expected and found version under Resource435, Resource436 and Resource437.
    /// </summary>
    [Serializable]
    public class VersionMismatchException : ArgumentedException
    {



        /// <summary>
        /// Template Resource434 receives the expected version, the kind and the found version, in
        /// that order.
        /// </summary>
        public VersionMismatchException(
          string ObjectKind,
          object ExpectedVersion,
          object FoundVersion,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource434(), new object[] { ExpectedVersion, ObjectKind, FoundVersion }),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource435(), ObjectKind);
            this.AddDataEntry(StringResources.Resource436(), ExpectedVersion);
            this.AddDataEntry(StringResources.Resource437(), FoundVersion);
        }




        /// <summary>
        /// AdditionalInfoString defaults to an empty string. It is the fourth argument of template
        /// Resource438, and it is stored under Resource427 even when empty.
        /// </summary>
        public VersionMismatchException(
          string ObjectKind,
          object ExpectedVersion,
          object FoundVersion,
          string AdditionalInfoString = "",
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource438(), new object[] { ExpectedVersion, ObjectKind, FoundVersion, AdditionalInfoString }),
            arguments
          )
        {
            this.AddDataEntry(StringResources.Resource435(), ObjectKind);
            this.AddDataEntry(StringResources.Resource436(), ExpectedVersion);
            this.AddDataEntry(StringResources.Resource437(), FoundVersion);
            this.AddDataEntry(StringResources.Resource427(), AdditionalInfoString);
        }





        /// <summary>
        /// A string FoundVersion selects this overload over the object one.
        /// </summary>
        public VersionMismatchException(
          string ObjectKind,
          object ExpectedVersion,
          string FoundVersion,
          params Argument[] arguments
        )
          : base(
            Translator.TranslateFormat(StringResources.Resource439(), new object[] { ExpectedVersion, ObjectKind, FoundVersion }),
            arguments
          )
        {
            // Uses its own template, Resource439, but the same Data keys as the object overload,
            // so handlers find the found version under Resource437 either way, here as a string.
            this.AddDataEntry(StringResources.Resource435(), ObjectKind);
            this.AddDataEntry(StringResources.Resource436(), ExpectedVersion);
            this.AddDataEntry(StringResources.Resource437(), FoundVersion);
        }




        /// <summary>
        /// Msg goes to the base untranslated, and no version data is recorded.
        /// </summary>
        public VersionMismatchException(
          string Msg,
          params Argument[] arguments
        )
          : base(Msg, arguments)
        {
        }



        /// <summary>
        /// Msg and inner exception are passed on; Data gets no entries.
        /// </summary>
        public VersionMismatchException(
          string Msg,
          Exception InnerException,
          params Argument[] arguments
        )
          : base(Msg, InnerException, arguments)
        {
        }



        /// <summary>
        /// Deserialization constructor; the base class restores the state.
        /// </summary>
        protected VersionMismatchException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }


    }



}
