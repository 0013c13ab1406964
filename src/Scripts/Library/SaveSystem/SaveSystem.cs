using System.IO;
using System.Runtime.Serialization;

namespace Talvolor
{
    public static class SaveSystem
    {
        #region Save
        /// <summary>
        /// Writes a [Serializable] object to the file.
        /// </summary>
        public static void Save<T>(string path, T data)
        {
            using (var stream = File.Create(path))
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, data);
            }
        }
        #endregion

        #region Load
        /// <summary>
        /// Reads the object back from the file, null where there is no file.
        /// </summary>
        public static T Load<T>(string path) where T : class
        {
            if (!File.Exists(path))
            {
                return null;
            }

            using (var stream = File.OpenRead(path))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }
        #endregion
    }
}
