// Replacement for LINQ to SQL on SQL CE (System.Data.Linq) as ToDoList uses it: the database is
// one XML file in the app's isolated storage, a table an element, a row an element whose
// attributes are its columns. Queries run as LINQ to Objects over the stored rows.
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Data.Linq
{
    public class DataContext : IDisposable
    {
        readonly string fileName;
        readonly List<ITable> tables = new List<ITable>();

        /// <summary>
        /// Takes "Data Source = 'isostore:/NAME';" as the file NAME in isolated storage, and fills
        /// the derived class's public Table fields.
        /// </summary>
        public DataContext(string connection)
        {
            fileName = Regex.Match(connection, "isostore:/([^';]+)").Groups[1].Value;
            foreach (FieldInfo field in GetType().GetFields())
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Table<>))
                {
                    var table = (ITable)Activator.CreateInstance(field.FieldType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this }, null);
                    field.SetValue(this, table);
                    tables.Add(table);
                }
        }

        public bool DatabaseExists()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.FileExists(fileName);
        }

        public void CreateDatabase()
        {
            if (DatabaseExists())
                throw new InvalidOperationException("The database " + fileName + " exists already.");
            Write(new XElement("Database"));
        }

        /// <summary>
        /// Deletes, then the changed columns of loaded rows, then inserts, in one write.
        /// </summary>
        public void SubmitChanges()
        {
            XElement database = Read();
            foreach (ITable table in tables)
                table.Submit(database);
            Write(database);
        }

        /// <summary>
        /// Does nothing in this stub, since each read and write opens and closes the file itself;
        /// LINQ to SQL's DataContext.Dispose releases its connection and leaves the context
        /// unusable.
        /// </summary>
        public void Dispose()
        {
        }

        internal XElement Read()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.OpenFile(fileName, FileMode.Open))
                return XElement.Load(stream);
        }

        void Write(XElement database)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.OpenFile(fileName, FileMode.Create))
                database.Save(stream);
        }
    }

    internal interface ITable
    {
        void Submit(XElement database);
    }

    /// <summary>
    /// Each enumeration reads the stored rows afresh; a row this context has loaded before comes
    /// back as the same object, so that changes to it are saved.
    /// </summary>
    public sealed class Table<TEntity> : IEnumerable<TEntity>, ITable where TEntity : class
    {
        static readonly PropertyInfo[] Columns = typeof(TEntity).GetProperties().Where(p => p.IsDefined(typeof(ColumnAttribute))).ToArray();
        static readonly PropertyInfo Key = Columns.First(p => p.GetCustomAttribute<ColumnAttribute>().IsPrimaryKey);
        readonly DataContext context;
        readonly Dictionary<string, TEntity> loaded = new Dictionary<string, TEntity>();
        readonly Dictionary<TEntity, XElement> original = new Dictionary<TEntity, XElement>();
        readonly List<TEntity> inserts = new List<TEntity>();
        readonly List<TEntity> deletes = new List<TEntity>();

        internal Table(DataContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// A null entity is accepted here, where LINQ to SQL's InsertOnSubmit throws
        /// ArgumentNullException.
        /// </summary>
        public void InsertOnSubmit(TEntity entity)
        {
            inserts.Add(entity);
        }

        /// <summary>
        /// Any object is accepted, even one this context never loaded or inserted; LINQ to SQL
        /// throws InvalidOperationException for an entity that is not attached.
        /// </summary>
        public void DeleteOnSubmit(TEntity entity)
        {
            deletes.Add(entity);
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            XElement table = context.Read().Element(typeof(TEntity).Name);
            foreach (XElement row in table == null ? Enumerable.Empty<XElement>() : table.Elements())
            {
                TEntity entity;
                if (!loaded.TryGetValue((string)row.Attribute(Key.Name), out entity))
                {
                    entity = Activator.CreateInstance<TEntity>();
                    foreach (PropertyInfo column in Columns)
                        if (row.Attribute(column.Name) != null)
                            column.SetValue(entity, Convert.ChangeType(row.Attribute(column.Name).Value, column.PropertyType, CultureInfo.InvariantCulture));
                    Track(entity, row);
                }
                yield return entity;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ITable.Submit(XElement database)
        {
            XElement table = database.Element(typeof(TEntity).Name);
            if (table == null)
                database.Add(table = new XElement(typeof(TEntity).Name, new XAttribute("identity", 0)));
            foreach (TEntity entity in deletes)
            {
                XElement row = RowOf(table, entity);
                if (row != null)
                    row.Remove();
                loaded.Remove(KeyOf(entity));
                original.Remove(entity);
            }
            foreach (TEntity entity in loaded.Values)
            {
                // A loaded row that is no longer in the file is skipped without error here; LINQ
                // to SQL's update would find no row and throw ChangeConflictException.
                XElement now = ToRow(entity), stored = RowOf(table, entity);
                foreach (PropertyInfo column in Columns)
                    if (stored != null && (string)now.Attribute(column.Name) != (string)original[entity].Attribute(column.Name))
                        stored.SetAttributeValue(column.Name, (string)now.Attribute(column.Name));
                original[entity] = now;
            }
            foreach (TEntity entity in inserts)
            {
                // A generated key takes the next number, whatever the object held.
                if (Key.GetCustomAttribute<ColumnAttribute>().IsDbGenerated)
                {
                    int identity = (int)table.Attribute("identity") + 1;
                    table.SetAttributeValue("identity", identity);
                    Key.SetValue(entity, identity);
                }
                XElement row = ToRow(entity);
                table.Add(row);
                Track(entity, row);
            }
            inserts.Clear();
            deletes.Clear();
        }

        void Track(TEntity entity, XElement row)
        {
            loaded[KeyOf(entity)] = entity;
            original[entity] = new XElement(row);
        }

        static string KeyOf(TEntity entity)
        {
            return Convert.ToString(Key.GetValue(entity), CultureInfo.InvariantCulture);
        }

        static XElement RowOf(XElement table, TEntity entity)
        {
            return table.Elements().FirstOrDefault(row => (string)row.Attribute(Key.Name) == KeyOf(entity));
        }

        static XElement ToRow(TEntity entity)
        {
            return new XElement("Row", Columns.Where(column => column.GetValue(entity) != null)
                .Select(column => new XAttribute(column.Name, Convert.ToString(column.GetValue(entity), CultureInfo.InvariantCulture))));
        }
    }
}

namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
    }
}
