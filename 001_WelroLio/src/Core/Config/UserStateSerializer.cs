/*
 * Saves and loads a UserState as a single binary-serialized object. One BinaryFormatter is reused
 * across calls, and each call's file stream is closed when the call ends.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using StructureMap;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class UserStateSerializer : IUserStateSerializer
    {
        private readonly BinaryFormatter _formatter;
        public UserStateSerializer()
        {
            _formatter = new BinaryFormatter();
        }

        public void Write(UserState userState, string filePath)
        {
            // FileMode.Create overwrites any existing file.
            using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                Write(userState, fs);
            }
        }

        private void Write(UserState userState, Stream stream)
        {
            _formatter.Serialize(stream, userState);
        }

        public UserState Read(string filePath)
        {
            // FileMode.Open throws if the file does not exist.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return Read(fs);
            }
        }

        private UserState Read(Stream stream)
        {
            // The cast throws if the stream holds an object of another type.
            var userState = (UserState)_formatter.Deserialize(stream);
            return userState;
        }
    }
}
