/*
 * Converts a serializable object graph to a byte array and back with BinaryFormatter, using a
 * MemoryStream as the buffer in both directions. Serialize and Deserialize are inverses: bytes
 * from Serialize can be passed to Deserialize to rebuild an equivalent object. Neither method
 * keeps state between calls, since each creates and disposes its own stream and formatter. Both
 * throw on null input instead of returning null.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Symelor.Framework.Toolbox
{
    public static class HelperSerializers
    {
        /// <summary>
        /// Serialize an Object into a byte Array
        /// Make sure that the Object that needs to be serialized into this method
        /// supports serialization
        /// </summary>
        /// <param name="inObject"> Object to be Serialized, cannot be null</param>
        /// <returns></returns>
        public static byte[] Serialize(Object inObject)
        {
            MemoryStream streamer = null;
            BinaryFormatter formatter = null;
            byte[] arrBytes = null;
            try
            {
                // Object.Equals with null is true only for a null reference; the thrown exception
                // passes through the catch block below like any other failure.
                if (Object.Equals(inObject, null))
                    throw new Exception("HelperSerializers.Serialize cannot use a null incoming object.");

                streamer = new MemoryStream();
                formatter = new BinaryFormatter();

                //serialize the object
                formatter.Serialize(streamer, inObject);
                // ToArray copies the whole stream content whatever the current Position is, so no
                // rewind is needed before it.
                arrBytes = streamer.ToArray();
            }
            catch (Exception error)
            {
                arrBytes = null;
                // Any failure, including the null check above, reaches the caller as an exception,
                // so a caller never receives null from this method.
                throw error;
            }
            finally
            {
                // The null guard is needed because the null-input check throws before the stream
                // is created; the finally block still runs on that path.
                if ((!Object.Equals(streamer, null)))
                    streamer.Dispose();
            }
            return arrBytes;
        }

        /// <summary>
        /// Deserialize a serialized byte array 
        /// back into its original object state
        /// </summary>
        /// <param name="arrBytes">Byte Array to deserialize: cannot be null</param>
        /// <returns></returns>
        public static Object Deserialize(Byte[] arrBytes)
        {
            Object obj = null;
            MemoryStream streamer = null;
            BinaryFormatter formatter = null;

            try
            {
                // The check comes first so that no stream or formatter is created for a null
                // array.
                if (Object.Equals(arrBytes, null))
                    throw new Exception("HelperSerializers.Deserialize cannot use a null incoming array");

                streamer = new MemoryStream();
                formatter = new BinaryFormatter();

                //put the byte array into the stream
                streamer.Write(arrBytes, 0, arrBytes.Length);
                // Write leaves Position at the end of the data, so without this rewind Deserialize
                // would start reading past the last byte and fail.
                streamer.Seek(0, SeekOrigin.Begin);

                //deserialize the bytes
                obj = formatter.Deserialize(streamer);
            }
            catch (Exception error)
            {
                obj = null;
                throw error;
            }
            finally
            {
                if (!Object.Equals(streamer, null))
                    streamer.Dispose();
            }
            return obj;
        }

    }
}
