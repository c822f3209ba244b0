/*
 * Keeps the enrolled records in memory and mirrors them to a binary file beside the executable.
 * Database reads the file once when it is constructed. After that, each Add or Delete on
 * RecordCollection calls back into Database.Save, which rewrites the whole file. Records keep
 * their insertion order, an id may repeat, and images are stored as PNG bytes. The file holds an
 * int32 count, then for each record a length-prefixed id string, the template length and bytes,
 * and the image length (or -1) followed by the image bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Neurotec.Biometrics;
using Neurotec.Images;

namespace Neurotec.Samples
{
    public class Record
    {
        /// <summary>
        /// Null means no image was stored.
        /// </summary>
        private readonly byte[] imageData;

        public Record(string id, byte[] template, byte[] imageData)
        {
            Id = id;
            Template = template;
            this.imageData = imageData;
        }

        public string Id { get; private set; }
        public byte[] Template { get; private set; }
        internal byte[] ImageData { get { return imageData; } }

        /// <summary>The stored image, or null when none was stored.</summary>
        public Bitmap GetImage()
        {
            // Each call returns a new Bitmap that the caller must dispose. The stream is not
            // closed here because GDI+ needs its source stream for the bitmap's lifetime.
            return imageData == null ? null : new Bitmap(new MemoryStream(imageData));
        }
    }

    /// <summary>
    /// The enrolled records, in the order they were added; one id may hold several records.
    /// </summary>
    public class RecordCollection : IEnumerable<Record>
    {
        private readonly List<Record> records = new List<Record>();
        /// <summary>
        /// This back-reference lets Add and Delete save the file after each change.
        /// </summary>
        private readonly Database database;

        internal RecordCollection(Database database)
        {
            this.database = database;
        }

        /// <summary>
        /// Items lets Database fill the list during loading without triggering a save for every
        /// record.
        /// </summary>
        internal List<Record> Items { get { return records; } }

        public int Count { get { return records.Count; } }

        /// <summary>The first record with the id, or null.</summary>
        public Record this[string id]
        {
            get { return records.Find(r => r.Id == id); }
        }

        /// <summary>
        /// No duplicate check is made: a second record with the same id is appended, not replaced.
        /// </summary>
        public void Add(string id, byte[] template, NImage image)
        {
            byte[] imageData = null;
            if (image != null)
            {
                using (Bitmap bitmap = image.ToBitmap())
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    imageData = stream.ToArray();
                }
            }
            records.Add(new Record(id, template, imageData));
            // The whole file is rewritten after every single addition.
            database.Save();
        }

        /// <summary>Deletes every record with the id.</summary>
        public void Delete(string id)
        {
            // RemoveAll drops every match. An unknown id removes nothing, but the file is still
            // rewritten.
            records.RemoveAll(r => r.Id == id);
            database.Save();
        }

        /// <summary>The records ordered so that those whose template G is nearest the probe's come first.</summary>
        public IEnumerable<Record> GetEnumerator(byte[] template)
        {
            // Each call parses every stored template again. Example: with a probe G of 100 and
            // records whose G is 90, 120 and 105, the distances are 10, 20 and 5, giving the order
            // 105, 90, 120.
            int g = new NFRecord(template).G;
            // OrderBy keeps insertion order among equal distances, and ToList sorts eagerly, so
            // later changes to the collection do not affect the returned list.
            return records.OrderBy(r => Math.Abs(new NFRecord(r.Template).G - g)).ToList();
        }

        public IEnumerator<Record> GetEnumerator()
        {
            return records.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The records, kept in the file "database.dat" beside the program: each record's id,
    /// template and stored image (PNG, or none).
    /// </summary>
    public class Database : IDisposable
    {
        /// <summary>
        /// The path is fixed to the program's startup folder, not the working directory.
        /// </summary>
        private readonly string fileName = Path.Combine(Application.StartupPath, "database.dat");

        public Database()
        {
            Records = new RecordCollection(this);
            // A missing file leaves the database empty; the file is created on the first Save.
            if (!File.Exists(fileName)) return;
            using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string id = reader.ReadString();
                    byte[] template = reader.ReadBytes(reader.ReadInt32());
                    // A length of -1 marks a record with no image, matching what Save writes.
                    int imageLength = reader.ReadInt32();
                    Records.Items.Add(new Record(id, template, imageLength < 0 ? null : reader.ReadBytes(imageLength)));
                }
            }
        }

        public RecordCollection Records { get; private set; }

        internal void Save()
        {
            // File.Create overwrites any existing file, so each save replaces all earlier
            // contents.
            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                writer.Write(Records.Count);
                foreach (Record record in Records)
                {
                    writer.Write(record.Id);
                    writer.Write(record.Template.Length);
                    writer.Write(record.Template);
                    // -1 is written for a record without an image, and then no image bytes follow.
                    writer.Write(record.ImageData == null ? -1 : record.ImageData.Length);
                    if (record.ImageData != null) writer.Write(record.ImageData);
                }
            }
        }

        /// <summary>
        /// Nothing needs releasing, because each read and write opens and closes its own stream.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
