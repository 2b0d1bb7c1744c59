namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.IO.Compression;

    public static class Utils
    {
        /// <summary>
        /// Copies into ms in 64 KiB chunks, rewinds ms and returns the byte count. The loop ends on
        /// a zero read or on any read shorter than a chunk. For example, 100000 bytes read as
        /// 65536, then 34464, then stop.
        /// </summary>
        public static int ReadAllBytes(Stream zip, MemoryStream ms)
        {
            const int chunk = 65536;

            byte[] buf = new byte[chunk];
            int size = 0;
            int readed = 0;
            do
            {
                readed = zip.Read(buf, 0, chunk);

                //End of the stream

                if (readed == 0)
                {
                    break;
                }

                ms.Write(buf, 0, readed);
                size += readed;
            }
            while (readed == chunk);

            // Rewound so callers read ms from the start.
            ms.Position = 0;
            return size;
        }

        public static void Decompress(string file)
        {
            using (FileStream f = new FileStream(
                        file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (System.IO.Compression.GZipStream gz = new System.IO.Compression.GZipStream(f, System.IO.Compression.CompressionMode.Decompress))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        ReadAllBytes(gz, ms);
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes the gzip of the file to file + ".gz", or to the same name when it already ends in
        /// ".gz" in any case. The input is read fully into memory first, so overwriting a ".gz"
        /// input reads it before writing.
        /// </summary>
        public static void Compress(string file)
        {
            using (FileStream f = new FileStream(
                        file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    Utils.ReadAllBytes(f, ms);
                    using (var sm = new StreamWriter(ms, Encoding.UTF8))
                    {
                        if (!string.Equals(Path.GetExtension(file), ".gz", StringComparison.CurrentCultureIgnoreCase))
                        {
                            file = file + ".gz";
                        }
                        using (FileStream fs = new FileStream(
                                    file, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            using (GZipStream gz = new GZipStream(fs, CompressionMode.Compress, true))
                            {
                                // GetBuffer can be longer than the data, so only Length bytes are
                                // written.
                                gz.Write(ms.GetBuffer(), 0, (int) ms.Length);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yields the non-null items lazily. A null list yields nothing.
        /// </summary>
        public static IEnumerable<T> EnsureOfType<T>(IEnumerable<T> lst) where T : class
        {
            if (lst != null)
            {
                foreach(var item in lst)
                {
                    if(item != null)
                    {
                        yield return item;
                    }
                }
            }
        }


        /// <summary>
        /// Inside Utils this delegate hides System.Func for the overload below.
        /// </summary>
        public delegate TResult Func<T, TResult>(T arg);
        

        /// <summary>
        /// As above, but yields func(item) for each non-null item. Func's result is not checked for
        /// null.
        /// </summary>
        public static IEnumerable<T> EnsureOfType<T>(IEnumerable<T> lst, Func<T, T> func) where T : class
        {
            if (lst != null)
            {
                foreach (var item in lst)
                {
                    if (item != null)
                    {
                        yield return func(item);
                    }
                }
            }
        }

        /// <summary>
        /// Elements after the first count. Empty for a null src or when count reaches the length;
        /// {"a","b","c"} with 2 gives {"c"}.
        /// </summary>
        public static string[] Array_Skip(string[] src, int count)
        {
            int size = (src != null && (src.Length - count) > 0) ? (src.Length - count) : 0;
            string[] ret = new string[size];
            if (size > 0)
            {
                Array.Copy(src, count, ret, 0, size);
            }
            return ret;
        }
        
        /// <summary>
        /// A new array of the first count elements. Null gives an empty array, and a count above
        /// the length gives a full copy.
        /// </summary>
        public static string[] Array_Take(string[] src, int count)
        {
            string[] ret = null;
            if (src != null)
            {
                ret = new string[src.Length];
                src.CopyTo(ret, 0);
                Array.Resize<string>(ref ret, Math.Min(count, ret.Length));
            }
            else
            {
                ret = new string[0];
            }
            return ret;
        }


    }

}
