/*
 * Checks how a set-control command reads an operator reply. An empty list of reply words counts as
 * success, and a single result-state word of 4 makes ParseResponseBuffer return false. The command
 * is passed by ref, so a fresh one is built for each case.
 */
using System.Collections.Generic;
using obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin;
using Xunit;

namespace QACT.Tests.KymeraConnectionPlugin
{
    public class KymeraCommandTests
    {
        [Fact]
        public void OperatorReplyWithoutPayloadWordsIsNoErrorAndAnErrorStateFails()
        {
            BaseKymeraCommand command = new CMDSetControlCmd(1, 2, 3, false);
            Assert.True(BaseKymeraCommand.ParseResponseBuffer(ref command, new List<uint>()));

            command = new CMDSetControlCmd(1, 2, 3, false);
            // Result state 4: invalid parameter.
            Assert.False(BaseKymeraCommand.ParseResponseBuffer(ref command, new List<uint> { 4 }));
        }
    }
}
