using UnityEngine;
using UnityEngine.Recorder;
using UnityEngine.Recorder.Input;


namespace UnityEngine.Recorder
{
    /// <summary>
    /// Specifies how the recorded frame rate is determined.
    /// </summary>
    public enum FrameRateMode
    {
        /// <summary>
        /// Frame rate can fluctuate over time.
        /// <remarks>Play-back rate is the frame rate at which the recording was made.</remarks>
        /// </summary>
        Variable,

        /// <summary>
        /// Frame rate is constant over the duration of the recording.
        /// <para>The amount of time spent to record is determined by the specified <see cref="DurationMode"/>.</para>
        /// </summary>
        Constant
    }
}
