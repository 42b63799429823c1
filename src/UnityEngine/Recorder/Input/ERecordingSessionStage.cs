using UnityEngine;

namespace UnityEngine.Recorder.Input
{
    /// <summary>
    /// Declaration order is not stage order: SessionCreated is last with value 5, though it comes
    /// before BeginRecording at 0, so don't compare stages numerically.
    /// </summary>
    public enum ERecordingSessionStage
    {
        /// <summary>A recording session was started and recording will occur within a few milliseconds</summary>
        BeginRecording,
        /// <summary>The update loop starts for a previously started recording session</summary>
        NewFrameStarting,
        /// <summary>An update loop was completed for a previously started recording session</summary>
        NewFrameReady,
        /// <summary>The frame was processed by all inputs and outputs and the frame data may be released</summary>
        FrameDone,
        /// <summary>The recording session ended and resources will be freed shortly</summary>
        EndRecording,

        /// <summary>A new recording session was created and will begin shortly</summary>
        SessionCreated
    }
}
