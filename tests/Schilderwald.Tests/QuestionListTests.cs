/*
 * Tests QuestionList and Question against the German sample list file, which Paths reads as code
 * page 850. Most tests build a fresh list from that file. WithSigns swaps in its own second line
 * so sign lookups get a chosen sign order. The tests check six things: parsing, sign-sequence
 * search forward and backward, answers set from signs and cars, the rules for random question
 * order, and the static score counters on Question.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Schilderwald.Entities;
using Schilderwald.Questions;
using Xunit;

namespace Schilderwald.Tests
{
    public class QuestionListTests
    {
        internal static string[] SampleRoadList()
        {
            // Paths.Data is joined with no separator, so DataDir must end in one. Reading
            // Paths.Data first runs Paths' static constructor, which registers code page 850
            // before GetEncoding needs it.
            return File.ReadAllLines(Paths.Data + "de/schwld.lst", Encoding.GetEncoding(850));
        }

        /// <summary>
        /// Each call reads the file again, so a changed second line never leaks into another test.
        /// </summary>
        static QuestionList WithSigns(string signs)
        {
            string[] lst = SampleRoadList();
            lst[1] = signs;
            return new QuestionList(lst);
        }

        static int Answer(QuestionList list, QuestionType type)
        {
            // Correct is an index into the question's Answers.
            return list.getQuestionByType(type).Correct;
        }

        [Fact]
        public void ReadsOneQuestionPerBlockInTypeOrder()
        {
            var list = new QuestionList(SampleRoadList());

            Assert.Equal(6, list.Length);
            Assert.Equal("Ist Überholen erlaubt?", list.getQuestionByType(QuestionType.isOvertakeAllowed).Text);
            // Answers keep file order, so the speed-limit indices below are 0 = 30, 1 = 60, 2 = 90
            // and 3 = no limit.
            Assert.Equal(new[] { "30 km/h", "60 km/h", "90 km/h", "Keine Beschränkung" }, list.getQuestionByType(QuestionType.speedLimit).Answers.ToArray());
            Assert.Equal("Weiß", list.getQuestionByType(QuestionType.colorOfCar).Answers.Last());
        }

        [Fact]
        public void SignSequenceContinuesAfterTheLastSign()
        {
            // Forward from the start index: after the 3 come 4 and 5 (file numbers start at 1).
            Assert.Equal(new[] { SignType.doNotHavePriority, SignType.speedLimit30 },
                WithSigns("1,2,3,4,5,6,7,8,1,2").getSignSequence(0, 2, 3).ToArray());
            // Not ahead with room for two more, so backward: the 3 at index 1.
            Assert.Equal(new[] { SignType.speedLimit60, SignType.noPassing },
                WithSigns("5,3,6,1,2,4,7,8").getSignSequence(5, 2, 3).ToArray());
            // Backward down to index 0.
            Assert.Equal(new[] { SignType.speedLimit30, SignType.speedLimit60 },
                WithSigns("3,5,6,1,2,4,7,8").getSignSequence(5, 2, 3).ToArray());
            // Backward only from a place with room for two more: the 3 at index 1, not at the end.
            Assert.Equal(new[] { SignType.PassingPermitted, SignType.doNotHavePriority },
                WithSigns("1,3,2,4,3").getSignSequence(4, 2, 3).ToArray());
            // 9 is nowhere.
            var e = Assert.Throws<Exception>(() => WithSigns("1,2,3,4,5,6,7,8").getSignSequence(0, 2, 9));
            // xUnit's Throws needs exactly System.Exception, not a subclass, and the message must
            // match word for word.
            Assert.Equal("Sign not found in ListFile", e.Message);
        }

        [Fact]
        public void SignAnswers()
        {
            var list = new QuestionList(SampleRoadList());
            // The fixed seed makes any random choice inside setSignAnswer repeat from run to run.
            var rnd = new Random(1);
            list.setSignAnswer(SignType.noPassing, false, rnd);
            list.setSignAnswer(SignType.doNotHavePriority, false, rnd);
            list.setSignAnswer(SignType.speedLimit90, false, rnd);
            Assert.Equal(0, Answer(list, QuestionType.isOvertakeAllowed));
            Assert.Equal(1, Answer(list, QuestionType.isPriority));
            // The speedLimit90 sign gives index 2, the "90 km/h" answer.
            Assert.Equal(2, Answer(list, QuestionType.speedLimit));

            // In an exception country the end of limits leaves the overtaking answer alone.
            list.setSignAnswer(SignType.noLimit, true, rnd);
            Assert.Equal(0, Answer(list, QuestionType.isOvertakeAllowed));
            Assert.Equal(3, Answer(list, QuestionType.speedLimit));

            list.setSignAnswer(SignType.speedLimit30, false, rnd);
            list.setSignAnswer(SignType.noLimit, false, rnd);
            // Outside an exception country, noLimit sets overtaking to 1. Speed stays at 3, even
            // though speedLimit30 came just before.
            Assert.Equal(1, Answer(list, QuestionType.isOvertakeAllowed));
            Assert.Equal(3, Answer(list, QuestionType.speedLimit));
        }

        [Fact]
        public void CarAnswers()
        {
            var list = new QuestionList(SampleRoadList());
            // Both answers are cleared first, because setCarAnswer builds on their current values.
            list.getQuestionByType(QuestionType.vehicleCount).Correct = 0;
            list.getQuestionByType(QuestionType.whichVehicles).Correct = 0;
            list.setCarAnswer(CarType.motorcycle);
            Assert.Equal(2, Answer(list, QuestionType.whichVehicles));
            list.setCarAnswer(CarType.blueCar);
            Assert.Equal(3, Answer(list, QuestionType.whichVehicles));
            Assert.Equal(1, Answer(list, QuestionType.colorOfCar));
            list.setCarAnswer(CarType.whiteCar);
            list.setCarAnswer(CarType.redCar);
            Assert.Equal(3, Answer(list, QuestionType.vehicleCount));
            // After four car calls vehicleCount is 3. The colour answer follows the last car set,
            // red at index 2.
            Assert.Equal(2, Answer(list, QuestionType.colorOfCar));

            // A new list drops the answers set above. This time vehicleCount is not cleared first.
            list = new QuestionList(SampleRoadList());
            list.getQuestionByType(QuestionType.whichVehicles).Correct = 0;
            list.setCarAnswer(CarType.blackCar);
            Assert.Equal(1, Answer(list, QuestionType.whichVehicles));
            list.setCarAnswer(CarType.motorcycle);
            Assert.Equal(3, Answer(list, QuestionType.whichVehicles));
        }

        [Fact]
        public void QuestionSequenceRules()
        {
            var list = new QuestionList(SampleRoadList());
            bool colourAsked = false;
            // Sequences are random, so many runs are checked, with run % 2 and run % 3 cycling
            // through the inputs.
            for (int run = 0; run < 300; run++)
            {
                bool oneCar = run % 2 == 0;
                list.ThereWasACar = oneCar;
                list.setQuestionSequence(run % 3);
                int[] seq = list.QuestionSequence;

                // Checks for four different question indices. The array length itself is not
                // checked.
                Assert.Equal(4, seq.Distinct().Count());
                Assert.DoesNotContain(seq[0], new[] { 3, 4, 5 });
                // Setting a sequence also resets QuestionRound to 0.
                Assert.Equal(0, list.QuestionRound);
                if (!oneCar)
                    Assert.DoesNotContain(5, seq);
                else if (seq.Contains(5))
                {
                    colourAsked = true;
                    // Index 4 must come before index 5 in the sequence.
                    Assert.Contains(4, seq.Take(Array.IndexOf(seq, 5)));
                }
            }
            // Makes sure at least one run asked the colour question, so the order check did run.
            Assert.True(colourAsked);
        }

        [Fact]
        public void Scores()
        {
            new Question(QuestionType.speedLimit, "?");
            // A newly built Question starts a fresh run with Result 1 before any points.
            Assert.Equal(1f, Question.Result);
            Question.setPoints(1);
            Question.setPoints(1);
            Question.setPoints(1);
            Question.setPoints(0);
            Assert.Equal(3, Question.Points);
            Assert.Equal(0.75f, Question.Result);

            // A new run's questions clear the run's score, not the total.
            new Question(QuestionType.speedLimit, "?");
            Question.setPoints(0);
            Assert.Equal(0f, Question.Result);
            // Three points from all five setPoints calls gives 3 / 5 = 0.6 in total, while this
            // run alone scored 0.
            Assert.Equal(0.6f, Question.Gesamt, 3);
        }
    }
}
