/*
 * Defines the contract for a spatial index that stores items under envelopes, with list or visitor
 * queries and removal by the same envelope and item.
 */
using System.Collections;
using System.Collections.Generic;

namespace Indexing
{
    public interface IItemVisitor
    {
        void VisitItem(object item);
    }
    public interface ISpatialIndex
    {
        void Insert(Envelope itemEnv, object item);

        IList Query(Envelope searchEnv);

        /// <summary>
        /// An alternative to the list query: items are passed to the visitor's VisitItem rather
        /// than returned.
        /// </summary>
        void Query(Envelope searchEnv, IItemVisitor visitor);

        bool Remove(Envelope itemEnv, object item);
    }
}
