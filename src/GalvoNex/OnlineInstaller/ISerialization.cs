/*
 * Declares three COM-visible hooks for implementers to run around serializing and after
 * deserializing.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace GalvoNex.OnlineInstaller
{
    [ComVisible(true)]
    public interface ISerialization
        {
        void OnSerializing();
        void OnSerialized();
        void OnDeserialized();
        }
}
