using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Recorder
{
    /// <summary>
    /// Helper structure that groups a set of inputs so they can be displayed as a list with sub-titles on screen.
    /// </summary>
    public struct InputGroupFilter
    {
        /// <summary>
        /// Title of the filter group, which will be displayed above the group.
        /// </summary>
        public string title;
        /// <summary>
        /// List of filters to be contained in that group.
        /// </summary>
        public List<InputFilter> typesFilter;
    }
}
