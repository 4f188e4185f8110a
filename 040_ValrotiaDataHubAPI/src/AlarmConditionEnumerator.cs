using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// Enumerates each condition once, walking all area trees breadth-first.
    /// </summary>
    public class AlarmConditionEnumerator : IEnumerable<AECondition>
    {
        private DataHubAlarmModel Model;
        public AlarmConditionEnumerator(DataHubAlarmModel model)
        {
            Model = model;
        }
        #region IEnumerable<AECondition> Members

        public IEnumerator<AECondition> GetEnumerator()
        {
            HashSet<AESource> processed = new HashSet<AESource>();
            // Walk the tree starting with the children of the Root node
            Queue<AEArea> st = new Queue<AEArea>();
            // The root is queued first so sources with no area come out before any area's sources.
            st.Enqueue(Model.RootArea);
            foreach (AEArea a in Model.Areas.Values)
            {
                st.Enqueue( a );
            }

            while (st.Count > 0)
            {
                AEArea current = st.Dequeue();

                // First put all the children on the stack
                foreach (AEArea kid in current.Children.Values)
                    st.Enqueue(kid);

                // Then, return all the sources in this area
                foreach (AESource src in current.Sources.Values)
                    if(!processed.Contains(src))
                    {
                        processed.Add(src);
                        // and all of the conditions in that source
                        foreach (AECondition cond in src.Conditions.Values)
                            yield return cond;
                    }
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
