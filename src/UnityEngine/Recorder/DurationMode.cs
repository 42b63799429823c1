using UnityEngine;
using UnityEngine.Recorder;
using UnityEngine.Recorder.Input;

namespace UnityEngine.Recorder
{
    /// <summary>
    /// The duration mode determines how the frame index (if any) is inserted in output files.
    /// </summary>
    public enum DurationMode
    {
        /// <summary>
        /// The frame index is never included in the output file names. Use this if you are recording a single
        /// image and want the output file to have no frame number appended.  This is also the default mode for
        /// audio recordings.
        /// </summary>
        Manual,
        /// <summary>
        /// Records a single frame, and replaces any frame index character ('#') with the frame number at the time of
        /// recording.
        /// </summary>
        SingleFrame,
        /// <summary>
        /// Records a fixed amount of frames, and replaces any frame index character ('#') with the frame number at
        /// the time of recording.
        /// </summary>
        FrameInterval,
        /// <summary>
        /// Records for a specified amount of time, and replaces any frame index character ('#') with the frame number
        /// at the time of recording.
        /// </summary>
        TimeInterval
    }
}
