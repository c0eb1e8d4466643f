/*
 * Display name and numeric ID of one tuning tool.
 */
using System;

namespace obviro.mm.avt.FeaturePlugin
{
    public interface ITuningToolInfo
    {
        string DisplayName { get; }

        UInt32 TuningToolId { get; }
    }
}
