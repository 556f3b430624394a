using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Text;

namespace MemoryMap
{
    /// <summary>
    /// One block of the simulator's values, which the interface program writes and the instruments
    /// read. Mono's named maps are private to one process, so each block is backed by the file
    /// NAME.map in the folder named by the environment variable MEMORY_MAP_DIR (else the temp
    /// folder). The fields of T lie in declaration order: a double in 8 bytes, a text in
    /// TEXT_SIZE bytes of ASCII padded with zeros.
    /// </summary>
    public class SharedBlock<T> where T : new()
    {
        public const int TEXT_SIZE = 64;

        public static T data = new T();

        private static readonly FieldInfo[] fields = typeof(T).GetFields().OrderBy(field => field.MetadataToken).ToArray();
        private static MemoryMappedFile file;
        private static MemoryMappedViewAccessor view;

        public static void openOrCreate()
        {
            string folder = Environment.GetEnvironmentVariable("MEMORY_MAP_DIR") ?? Path.GetTempPath();
            string path = Path.Combine(folder, typeof(T).DeclaringType.Name + ".map");
            file = MemoryMappedFile.CreateFromFile(path, FileMode.OpenOrCreate, null, fields.Sum(field => size(field)));
        }

        public static void initialize()
        {
            view = file.CreateViewAccessor();
        }

        /// <summary>Copies the block into data.</summary>
        public static void read()
        {
            long offset = 0;
            foreach (FieldInfo field in fields)
            {
                if (field.FieldType == typeof(string))
                {
                    byte[] text = new byte[TEXT_SIZE];
                    view.ReadArray(offset, text, 0, TEXT_SIZE);
                    field.SetValue(data, Encoding.ASCII.GetString(text).TrimEnd('\0'));
                }
                else
                    field.SetValue(data, view.ReadDouble(offset));
                offset += size(field);
            }
        }

        /// <summary>Copies data into the block, as the interface program does.</summary>
        public static void write()
        {
            long offset = 0;
            foreach (FieldInfo field in fields)
            {
                if (field.FieldType == typeof(string))
                    writeText(offset, (string)field.GetValue(data));
                else
                    view.Write(offset, (double)field.GetValue(data));
                offset += size(field);
            }
        }

        protected static void writeText(long offset, string value)
        {
            byte[] text = new byte[TEXT_SIZE];
            Encoding.ASCII.GetBytes(value ?? "", 0, Math.Min((value ?? "").Length, TEXT_SIZE - 1), text, 0);
            view.WriteArray(offset, text, 0, TEXT_SIZE);
        }

        private static int size(FieldInfo field)
        {
            return field.FieldType == typeof(string) ? TEXT_SIZE : sizeof(double);
        }
    }
}
