/*
 * Round-trips codec sequence actions through the clipboard text format, and checks that a comment
 * line inside the braces is skipped while text without the braces is refused.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels;
using Xunit;
using static obviro.mm.avt.UtilityLib.Common;

namespace QACT.Tests.CodecPlugin
{
    public class ADIESequenceActionUnitParserTests
    {
        [Fact]
        public void GeneratedTextParsesBackToTheSameActions()
        {
            // The second action's type sets bits above 16, so the round trip shows that a wide
            // uint type survives.
            var actions = new List<ActionCdc> { new ActionCdc(0x10, 0x9833), new ActionCdc(0x2000001A, 0xFF) };

            List<ActionCdc> parsed = ADIESequenceActionUnitParser.ParseFromClipboardText(ADIESequenceActionUnitParser.GenerateClipboardText(actions));

            Assert.Equal(2, parsed.Count);
            Assert.Equal(0x2000001Au, parsed[1].ActionType);
            Assert.Equal(0xFFu, parsed[1].ActionValue);
        }

        [Fact]
        public void CommentsAreSkippedAndOtherTextIsRefused()
        {
            // A // line sits between the opening brace and the only entry, so exactly one action
            // comes back.
            List<ActionCdc> parsed = ADIESequenceActionUnitParser.ParseFromClipboardText("{\r\n// enable\r\n{ 0x10, 0x9834 },\r\n};");

            Assert.Equal(0x9834u, Assert.Single(parsed).ActionValue);
            // A bare pair without the brace wrapper throws, and any exception type is accepted.
            Assert.ThrowsAny<Exception>(() => ADIESequenceActionUnitParser.ParseFromClipboardText("0x10, 0x9834"));
        }
    }
}
