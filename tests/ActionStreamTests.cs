/*
 * Checks ActionStream on a file in the test data folder. Records are pushed with rising IDs, read
 * by ID or by the ID before them, dropped from a given ID on, and still there after a reopen. The
 * second test writes records in an older layout without a header, the last one cut short. Opening
 * must keep only the whole records, and refuse a second ActionStream on the same open file.
 */
using System;
using System.IO;
using LorleMex;
using Xunit;

namespace Tests
{
    public class ActionStreamTests : Engine
    {
        FileStream Open()
        {
            // Both tests reopen the same my_profile.db with OpenOrCreate, so what one ActionStream
            // writes is what the next one reads.
            return new FileStream(Path.Combine(DataPath, "my_profile.db"), FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }

        [Fact]
        public void ActionsArePushedReadByIdRemovedFromAnIdOnAndKeptOverAReopen()
        {
            using (FileStream file = Open())
            using (ActionStream actions = new ActionStream(file))
            {
                // IDs start at 1 in a new stream; Push takes revision, class, payload and stamp,
                // as the read-back of ID 2 shows.
                Assert.Equal(1, actions.Push(1, "V0_SetMoney", "{\"Money\":5}", 1.5).ID);
                actions.Push(1, "V0_ChangeNickName", "{\"Name\":\"Bob\"}", 2.5);
                actions.Push(2, "V0_BuyItem", "{}", 3.5);

                ActionStream.Action second = actions.Get(2);
                Assert.Equal(new object[] { 2, 1, "V0_ChangeNickName", "{\"Name\":\"Bob\"}", 2.5 },
                             new object[] { second.ID, second.Revision, second.Class, second.Payload, second.Stamp });
                // Removing from ID 3 drops the third record and leaves IDs 1 and 2.
                actions.RemoveFromAndAfter(3);
                Assert.Null(actions.Get(3));
            }

            using (FileStream file = Open())
            using (ActionStream actions = new ActionStream(file))
            {
                // After the reopen LastID is 2, and Next(n) gives the record after ID n, so
                // Next(2) gives nothing and the next push gets ID 3.
                Assert.Equal(2, actions.LastID);
                Assert.Equal("V0_SetMoney", actions.Next(0).Class);
                Assert.Equal("V0_ChangeNickName", actions.Next(1).Class);
                Assert.Null(actions.Next(2));
                Assert.Equal(3, actions.Push(1, "V0_SetGems", "{}", 4.5).ID);
            }
        }

        [Fact]
        public void OpeningUpgradesAHeaderlessStreamUpToItsLastWholeRecordAndRefusesASecondOpen()
        {
            // The records of an older client, without header; the last one was cut off while being written.
            using (BinaryWriter old = new BinaryWriter(Open()))
            {
                string[] classes = { "V0_SetMoney", "V0_SetGems" };
                for (int id = 1; id <= 2; id++)
                {
                    // Each old record is ID, revision, class, payload and stamp, in BinaryWriter's
                    // form: ints, length-prefixed strings and a double.
                    old.Write(id);
                    old.Write(1);
                    old.Write(classes[id - 1]);
                    old.Write("{}");
                    old.Write(1.0);
                }
                // Record 3 stops after its ID and revision, so it is incomplete.
                old.Write(3);
                old.Write(1);
            }

            using (FileStream file = Open())
            using (ActionStream actions = new ActionStream(file))
            {
                // A second ActionStream on a file already held by one throws.
                Assert.Throws<Exception>(() => new ActionStream(file));
                Assert.Equal(2, actions.LastID);
                Assert.Equal("V0_SetGems", actions.Next(1).Class);
                Assert.Null(actions.Next(2));
                // The incomplete record 3 was dropped, so the new push takes ID 3.
                Assert.Equal(3, actions.Push(1, "V0_SetFuel", "{}", 2.0).ID);
            }

            using (FileStream file = Open())
            using (ActionStream actions = new ActionStream(file))
            {
                // The reopened file holds both the upgraded records and the one pushed after the
                // upgrade.
                Assert.Equal("V0_SetFuel", actions.Next(2).Class);
                Assert.Equal("V0_SetMoney", actions.Get(1).Class);
            }
        }
    }
}
