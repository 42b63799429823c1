/*
 * Enums for error severity, gender, progression status and resource flow; each starts with
 * Undefined, so Undefined is its default value.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    };

    public enum GAGender
    {
        Undefined,
        male,
        female
    };

    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    };

    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink
    };
}
