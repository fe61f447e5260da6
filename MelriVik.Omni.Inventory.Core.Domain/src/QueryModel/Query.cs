using System.Collections.Generic;

namespace MelriVik.Omni.Inventory.Core.Domain.QueryModel
{
    /// <summary>
    /// A filter for repository lookups: every criterion must hold. An empty query selects all.
    /// </summary>
    public class Query
    {
        public Query()
        {
            Criteria = new List<Criterion>();
        }

        public List<Criterion> Criteria { get; }
    }
}
