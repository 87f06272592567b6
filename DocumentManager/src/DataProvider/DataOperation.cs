/*
 * Pages data through a caller-supplied loader by rewriting shared query parameters before each
 * call. Both methods change the same SqlQueryParams object, so each call overwrites the settings
 * left by the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static AlvaFen.Database.Torlevia.TorleviaStorage;

namespace DocumentManager.DataProvider
{
    public class DataOperation<T>
    {
        public DataOperation(SqlQueryParams sqlqueryparam, Func<SqlQueryParams, List<T>> dataLoader)
        {
            _DataLoader = dataLoader;
            _sqlqueryparam = sqlqueryparam;
        }
        private System.Func<SqlQueryParams, List<T>> _DataLoader { get; set; }
        private SqlQueryParams _sqlqueryparam { get; set; }
        public List<T> LoadData(int startIndex, int pageCount)
        {
            // The counter is switched off here because LoadCount may have left it on.
            _sqlqueryparam.AddRowCounter = false;
            _sqlqueryparam.Offset = startIndex;
            _sqlqueryparam.Limit = pageCount;
            return _DataLoader(_sqlqueryparam);
        }
        public int LoadCount()
        {
           
            _sqlqueryparam.AddRowCounter = true;
            _sqlqueryparam.Limit = 1;
            _sqlqueryparam.Offset = 0;
            // Dynamic binding reads a COUNTER member from the first row at runtime, so the
            // returned row type must expose one; an empty result gives 0.
            dynamic varRecs = _DataLoader(_sqlqueryparam).FirstOrDefault();
            if (varRecs == null)
            {
                return 0;
            }
            return varRecs.COUNTER;
        }
    }
}
