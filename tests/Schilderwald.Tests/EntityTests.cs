/*
 * Tests the entity layer against a real GraphicsDevice. GraphicsFixture starts a MonoGame Game
 * once for the class, hands Entity's static setup blank textures, and sets Daten's static screen
 * size, ratio and road centre. One test lays out many sequences with EntityList and checks each
 * entity's activation time and the answers that EntityList gives for the questions. The other test
 * updates single signs and follows the static overtaking flags of Sign. Because this state is
 * static, each test builds a Daten first and clears the flags it reads.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Schilderwald.Entities;
using Schilderwald.Questions;
using Xunit;

namespace Schilderwald.Tests
{
    /// <summary>A Game under the test command's Xvfb display gives the GraphicsDevice for textures.</summary>
    public sealed class GraphicsFixture : IDisposable
    {
        readonly Game game = new Game();

        public GraphicsFixture()
        {
            // The GraphicsDeviceManager registers itself with the game in its constructor, so no
            // field keeps it; RunOneFrame then creates the GraphicsDevice used below.
            new GraphicsDeviceManager(game);
            game.RunOneFrame();
            GraphicsDevice g = game.GraphicsDevice;
            // The textures are new and empty; only their sizes are given.
            Entity.setzeTexturenUndDaten(new Texture2D(g, 12, 120), new Texture2D(g, 1025, 205), new Texture2D(g, 960, 720), "de", 3);
            Daten.Auflösung = new Vector2(800, 600);
            Daten.setVerhältnis = 0.5f;
            Daten.RoadCentre = 80;
        }

        public void Dispose()
        {
            game.Dispose();
        }
    }

    public class EntityTests : IClassFixture<GraphicsFixture>
    {
        /// <summary>
        /// Length of one entity slot, in the units of TimeToActivate.
        /// </summary>
        const int Slot = 7000;
        /// <summary>
        /// One 16 ms frame at a total time of zero, passed to every Update here.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

        static SignType TypeOf(Sign sign)
        {
            // lastSign is private, so it is read by reflection; if the field is renamed, GetField
            // returns null and the test fails with a NullReferenceException.
            return (SignType)typeof(Sign).GetField("lastSign", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sign);
        }

        [Fact]
        public void SequencePlacesEveryEntityInItsSlotAndSetsTheAnswers()
        {
            // The Daten object is thrown away; it is built only for the static state it sets.
            new Daten(Paths.Data + "schwld.cfg schwld.e 1 1 0 1 1");
            for (int run = 0; run < 50; run++)
            {
                // Run 0 gives 3 signs and no car and run 5 gives 5 signs and 1 car, so all 12
                // pairs of 3 to 5 signs and 0 to 3 cars occur.
                int signs = 3 + run % 3, cars = run % 4;
                var list = new EntityList(QuestionListTests.SampleRoadList());
                list.setSequence(signs, cars, Slot);

                var entities = Enumerable.Range(0, list.Length).Select(list.getEntity).ToArray();
                Assert.Equal(signs, entities.OfType<Sign>().Count());
                Assert.Equal(cars, entities.OfType<Car>().Count());
                // With 3 signs and 1 car, the allowed window runs from 0 to 4 × 7000 − 1400 =
                // 26600.
                Assert.All(entities, e => Assert.InRange(e.TimeToActivate, 0, (signs + cars) * Slot - Slot / 5));
                // Signs appear inside their slot, before its last fifth.
                Assert.All(entities.OfType<Sign>(), s => Assert.InRange(s.TimeToActivate % Slot, 0, Slot - Slot / 5 - 1));
                // The count of distinct slots used by signs, plus the cars, equals the count of
                // all entities only when no two signs share a slot.
                Assert.Equal(signs + cars, entities.OfType<Sign>().Select(s => s.TimeToActivate / Slot).Distinct().Count() + cars);

                // The answers follow the signs in the order they appear.
                int overtake = 1, priority = 1, speed = 3;
                foreach (SignType t in entities.OfType<Sign>().OrderBy(s => s.TimeToActivate).Select(TypeOf))
                {
                    if (t == SignType.noPassing) overtake = 0;
                    if (t == SignType.PassingPermitted || t == SignType.noLimit) overtake = 1;
                    if (t == SignType.havePriority) priority = 0;
                    if (t == SignType.doNotHavePriority) priority = 1;
                    // Speed answers count from speedLimit30, so speedLimit30 gives 0; noLimit also
                    // allows overtaking again.
                    if (t >= SignType.speedLimit30 && t <= SignType.noLimit) speed = t - SignType.speedLimit30;
                }
                QuestionList q = list.Questions;
                Assert.Equal(overtake, q.getQuestionByType(QuestionType.isOvertakeAllowed).Correct);
                Assert.Equal(priority, q.getQuestionByType(QuestionType.isPriority).Correct);
                Assert.Equal(speed, q.getQuestionByType(QuestionType.speedLimit).Correct);
                // The vehicle answer stops at 3.
                Assert.Equal(Math.Min(cars, 3), q.getQuestionByType(QuestionType.vehicleCount).Correct);
            }
        }

        /// <summary>
        /// An activation time of 0 lets the sign appear on its first Update.
        /// </summary>
        static void Show(SignType type)
        {
            new Sign(type, 0).Update(Frame);
        }

        [Fact]
        public void SignsSetTheOvertakingStateWhenTheyAppear()
        {
            new Daten(Paths.Data + "schwld.cfg schwld.e 1 1 0 1 1");
            // The flags are static and keep the state left by earlier tests, so they are cleared
            // first.
            Sign.vorNoOvertaking = false;
            Sign.nachNoOvertaking = false;

            // Activation at 1000 is not reached by one frame at time zero, so the flag stays
            // false.
            var sign = new Sign(SignType.noPassing, 1000);
            sign.Update(Frame);
            Assert.False(Sign.nachNoOvertaking);

            Show(SignType.noPassing);
            Assert.False(Sign.vorNoOvertaking);
            Assert.True(Sign.nachNoOvertaking);

            // vorNoOvertaking takes the previous nachNoOvertaking, here true from the no-passing
            // sign, while PassingPermitted clears nachNoOvertaking.
            Show(SignType.PassingPermitted);
            Assert.True(Sign.vorNoOvertaking);
            Assert.False(Sign.nachNoOvertaking);

            Show(SignType.noPassing);
            // A priority sign leaves the overtaking state as it was.
            Show(SignType.havePriority);
            Assert.True(Sign.nachNoOvertaking);
            Show(SignType.noLimit);
            Assert.False(Sign.nachNoOvertaking);
        }
    }
}
