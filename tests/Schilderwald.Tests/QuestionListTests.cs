using System.IO;
using System.Linq;
using System.Text;
using Schilderwald.Questions;
using Xunit;

namespace Schilderwald.Tests
{
    public class QuestionListTests
    {
        static string[] SampleRoadList()
        {
            return File.ReadAllLines(Paths.Data + "de/schwld.lst", Encoding.GetEncoding(850));
        }

        [Fact]
        public void ReadsOneQuestionPerBlockInTypeOrder()
        {
            var list = new QuestionList(SampleRoadList());

            Assert.Equal(6, list.Length);
            Assert.Equal("Ist Überholen erlaubt?", list.getQuestionByType(QuestionType.isOvertakeAllowed).Text);
            Assert.Equal(new[] { "30 km/h", "60 km/h", "90 km/h", "Keine Beschränkung" }, list.getQuestionByType(QuestionType.speedLimit).Answers.ToArray());
            Assert.Equal("Weiß", list.getQuestionByType(QuestionType.colorOfCar).Answers.Last());
        }
    }
}
