// Stand-in for the host application's record repositories (ASRepository) and their selection
// criteria (ASRepository.Criteria). The host's project and user databases are not rebuilt: each
// holds a small table of records, seeded with a few materials, to which tests may add.
using System;
using System.Collections.Generic;
using System.Linq;
using ASDataObjects.AstorBase;

namespace ASRepository
{
    /// <summary>The database a repository reads.</summary>
    public enum eDatabase
    {
        ePROJECT,
        eUSER
    }

    /// <summary>A condition that selects records.</summary>
    public interface ICriteria<T>
    {
        bool Matches(T record);
    }

    /// <summary>The records of one type in one database.</summary>
    public interface IRepository<T> : IDisposable
    {
        IEnumerable<T> Select(ICriteria<T> criteria);
    }

    /// <summary>
    /// Opens repositories over the stand-in's tables, one per database and record type.
    /// </summary>
    public static class RepositoryFactory
    {
        private static readonly Dictionary<(eDatabase, Type), List<object>> m_aTables = new Dictionary<(eDatabase, Type), List<object>>();

        static RepositoryFactory()
        {
            Add(eDatabase.ePROJECT, new Material { Key = "S235", RunName = "S235", Group = 1, Fy = 235000, Fu = 360000, E = 210000000 });
            Add(eDatabase.ePROJECT, new Material { Key = "S355", RunName = "S355", Group = 1, Fy = 355000, Fu = 510000, E = 210000000 });
            Add(eDatabase.ePROJECT, new Material { Key = "C25/30", RunName = "C25/30", Group = 2, E = 31000000 });
            Add(eDatabase.eUSER, new Material { Key = "S275", RunName = "S275", Group = 1, Fy = 275000, Fu = 430000, E = 210000000 });
            Add(eDatabase.eUSER, new Material { Key = "S355", RunName = "S355JR", Group = 1, Fy = 355000, Fu = 510000, E = 210000000 });
            Add(eDatabase.eUSER, new Material { Key = "C30/37", RunName = "C30/37", Group = 2, E = 33000000 });
        }

        /// <summary>A repository over the records of type T in db; id is not used.</summary>
        public static IRepository<T> GetRepository<T>(eDatabase db, int id)
        {
            return new Repository<T>(Table<T>(db).Cast<T>().ToList());
        }

        /// <summary>Adds a record to db's table for its type.</summary>
        public static void Add<T>(eDatabase db, T record)
        {
            Table<T>(db).Add(record);
        }

        private static List<object> Table<T>(eDatabase db)
        {
            if (!m_aTables.TryGetValue((db, typeof(T)), out List<object> table))
            {
                m_aTables[(db, typeof(T))] = table = new List<object>();
            }
            return table;
        }

        private class Repository<T> : IRepository<T>
        {
            private readonly List<T> m_aRecords;

            public Repository(List<T> records)
            {
                m_aRecords = records;
            }

            public IEnumerable<T> Select(ICriteria<T> criteria) => m_aRecords.Where(criteria.Matches);

            public void Dispose()
            {
            }
        }
    }
}

namespace ASRepository.Criteria
{
    /// <summary>
    /// Selects the records whose property of the given name equals the given value.
    /// </summary>
    public class SelByPropValue<TEntity, TValue> : ICriteria<TEntity>
    {
        private readonly string m_sPropertyName;
        private readonly TValue m_Value;

        public SelByPropValue(string propertyName, TValue value)
        {
            m_sPropertyName = propertyName;
            m_Value = value;
        }

        public bool Matches(TEntity record)
        {
            var property = typeof(TEntity).GetProperty(m_sPropertyName);
            return property != null && Equals(property.GetValue(record), m_Value);
        }
    }
}
