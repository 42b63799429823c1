using UnityEngine;
using UnityEngine.Recorder;

namespace UnityEngine.Recorder.Input
{
    /// <summary>
    /// Super sampling values
    /// </summary>
    public enum ESuperSamplingCount
    {
        /// <summary>Default value</summary>        
        x1 = 1, 
        /// <summary>Linear resolution is doubled: vertical and horizontal resolution are multipled by 2</summary>        
        x2 = 2,
        /// <summary>Linear resolution is quadrupled: vertical and horizontal resolution are multiplied by 4</summary>        
        x4 = 4,
        /// <summary>Super resolution, only available for cameras.</summary>        
        x8 = 8,
        /// <summary>Ultra resolution, only available for cameras.</summary>        
        x16 = 16
    }
}
