// The rules the editor's jobs rest on, each group of cases through the Player's scene 1.
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class EditorRuleTests : EditorTest
    {
        // Rule: tap times snap to the nearest 1/16 step (+4 s), up or down, and sort before the closing 9999.
        [Fact]
        public void TapTimesSnapToGridBefore9999()
        {
            // Taps land at 1.30 s (11.7 steps, rounds up) and 1.35 s (12.15 steps, rounds down).
            Do("click StartButton", "wait 4.3", "key s", "wait 0.0333", "touch NodeLine2/TapAera", "wait 10",
               "click DoneButton", "wait 0.1");
            List<string[]> rows = SavedRows();
            Assert.Equal(3, rows.Count);
            Assert.Equal(12 * Step + 4, RowTime(rows[0]), 4);
            Assert.Equal("1,0,0,0,0,0", Lanes(rows[0]));
            Assert.Equal(12 * Step + 4, RowTime(rows[1]), 4);
            Assert.Equal("0,1,0,0,0,0", Lanes(rows[1]));
            Assert.Equal(new[] { "9999" }, rows[2]);
        }

        // Rule: a new note is numbered last, whatever its time, and 9999 stays the last row.
        [Fact]
        public void NewNoteNumberedLastBefore9999()
        {
            Preview();
            Add("0.3", "4", "1");
            Add("2.9", "5", "2");
            Assert.Equal(4, Note(4).NodeNum);
            Assert.Equal(5, Note(5).NodeNum);
            Assert.Equal(6, Map.Count);
            Assert.Equal("0,0,0,1,0,0", Lanes(Map[3]));
            Assert.Equal("0,0,0,0,2,0", Lanes(Map[4]));
            Assert.Equal("9999", Map[5][0]);
        }

        // Rule: deleting a note numbers the later notes one lower, so each still edits its own row.
        [Fact]
        public void DeleteRenumbersLaterNotes()
        {
            Preview();
            Do("touch NodeLine3/Node(Clone)", "click DeleteNodeButton", "wait 0.05");
            Assert.Equal(1, Note(1).NodeNum);
            Assert.Equal(2, Note(6).NodeNum);
            Do("touch NodeLine6/Node(Clone)", "click LengthChange/UpAdd");
            Assert.Equal("0,0,0,0,0,2", Lanes(Map[1]));
            Assert.Equal("1,0,0,0,0,0", Lanes(Map[0]));
            Assert.Equal(3, Map.Count);
        }

        // Rule: a typed time exactly halfway between two grid steps snaps too (to the later step, +4 s).
        [Fact]
        public void TypedTimeHalfwayBetweenStepsSnaps()
        {
            Preview();
            Add("0.5", "2", "1");
            Assert.Equal(5 * Step, Note(2).moveTime, 3);
            Assert.Equal(5 * Step + 4, RowTime(Map[3]), 3);
        }

        // Rule: after a save sorts the rows, each note's number still points at its own row, so later edits keep every note.
        [Fact]
        public void SavedChartKeepsNumbersOnRows()
        {
            Preview();
            Add("0.3", "4", "1");
            Do("click PreviewSaveButton", "wait 0.05", "touch NodeLine4/Node(Clone)", "click LocateChange/RightAdd",
               "click PreviewSaveButton", "wait 0.05");
            Assert.Equal(new[] { "0,0,0,0,1,0", "1,0,0,0,0,0", "0,0,3,0,0,0", "0,0,0,0,0,1" }, SavedRows().Take(4).Select(Lanes));
            Assert.Equal(new[] { "9999" }, SavedRows()[4]);
        }

        // Rule: find by time takes a note within 0.5 s either side, none beyond; a typed number replaces the time.
        [Fact]
        public void FindByTimeWithinHalfSecondOrByNumber()
        {
            Preview();
            string find = "click PreviewFindNodeButton";
            Assert.Contains("MoveTime : 1.0000\\nNodeLine : 1", Do(find, "type InputTimeAera 1.45", "click InputDataButton", "show"));
            Assert.Contains("MoveTime : 1.0000\\nNodeLine : 1", Do(find, "type InputTimeAera 0.55", "click InputDataButton", "show"));
            Assert.Contains("MoveTime : None", Do(find, "type InputTimeAera 2.7", "click InputDataButton", "show"));
            string shown = Do(find, "type InputTimeAera 1", "type InputLengthAera 3", "show");
            Assert.Contains("InputTimeAera/Text: \n", shown);
            Assert.Contains("MoveTime : 3.5000\\nNodeLine : 6", Do("click InputDataButton", "show"));
        }

        // Rule: lane moves wrap, left of 1 is 6 and right of 6 is 1.
        [Fact]
        public void LaneMovesWrap()
        {
            Preview();
            NodeMoveEdit first = Note(1), last = Note(6);
            Do("touch NodeLine1/Node(Clone)", "click LocateChange/LeftAdd");
            Assert.Equal(6, first.curNodeLine);
            Assert.Equal("NodeLine6", first.transform.parent.name);
            Assert.Equal("0,0,0,0,0,1", Lanes(Map[0]));
            Do("click LocateChange/RightAdd");
            Assert.Equal(1, first.curNodeLine);
            Assert.Equal("1,0,0,0,0,0", Lanes(Map[0]));
            Do("touch NodeLine6/Node(Clone)", "click LocateChange/RightAdd");
            Assert.Equal(1, last.curNodeLine);
            Assert.Equal("NodeLine1", last.transform.parent.name);
        }

        // Rule: a note's length stays within 1..200.
        [Fact]
        public void LengthStaysWithin1To200()
        {
            Preview("5,1,0,0,0,0,0", "6,0,0,200,0,0,0", "9999");
            Do("touch NodeLine1/Node(Clone)", "click LengthChange/DownAdd");
            Assert.Equal(1, Note(1).NodeType);
            Assert.Equal("1,0,0,0,0,0", Lanes(Map[0]));
            Do("touch NodeLine3/Node(Clone)", "click LengthChange/UpAdd");
            Assert.Equal(200, Note(3).NodeType);
            Do("click LengthChange/DownAdd");
            Assert.Equal(199, Note(3).NodeType);
            Assert.Equal("0,0,199,0,0,0", Lanes(Map[1]));
        }

        // Rule: an empty or out-of-range field keeps Confirm (InputDataButton) off, for New and for Find.
        [Fact]
        public void ConfirmNeedsFieldsInRange()
        {
            Preview();
            Do("click NewNodeButton");
            Assert.False(On("InputDataButton"));
            Do("type InputTimeAera 4.2", "type InputNodeLineAera 2", "type InputLengthAera 5");
            Assert.True(On("InputDataButton"));
            string[,] bad = { { "InputTimeAera", "", "4.2" }, { "InputTimeAera", "0", "4.2" }, { "InputTimeAera", "10", "4.2" },
                              { "InputNodeLineAera", "0", "2" }, { "InputNodeLineAera", "7", "2" }, { "InputNodeLineAera", "", "2" },
                              { "InputLengthAera", "0", "5" }, { "InputLengthAera", "201", "5" }, { "InputLengthAera", "", "5" } };
            for (int i = 0; i < bad.GetLength(0); i++)
            {
                Do("type " + bad[i, 0] + " " + bad[i, 1]);
                Assert.False(On("InputDataButton"), bad[i, 0] + " = '" + bad[i, 1] + "'");
                Do("type " + bad[i, 0] + " " + bad[i, 2]);
                Assert.True(On("InputDataButton"));
            }

            Do("click GiveUpDataButton", "click PreviewFindNodeButton", "type InputLengthAera 4");
            Assert.False(On("InputDataButton"));
            Do("type InputLengthAera 0");
            Assert.False(On("InputDataButton"));
            Do("type InputTimeAera 10");
            Assert.False(On("InputDataButton"));
            Do("type InputTimeAera 9.9");
            Assert.True(On("InputDataButton"));
        }
    }
}
