/*
 * Turns the text lines of a task file into questions with answer lists, and keeps for each
 * question the index of its correct answer. The constructor parses the question blocks.
 * setSignAnswer and setCarAnswer then set the correct answers from the signs and vehicles shown,
 * and getSignSequence reads the sign numbers that pick those signs. setQuestionSequence draws four
 * different question indices under ordering rules and resets the round, after which
 * getNextQuestionInSequence hands out those questions one by one. A question's position in the
 * list is its QuestionType, so getQuestionByType and SetQuestionAnswer rely on the file order
 * matching that enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Schilderwald.Entities;
using Microsoft.Xna.Framework;

namespace Schilderwald.Questions
{
    class QuestionList
    {
        /// <summary>
        /// Number of questions asked per round and the length of questionSequence. After each
        /// setQuestionSequence, getNextQuestionInSequence may be called this many times; one more
        /// call throws from ElementAt.
        /// </summary>
        private const int QUESTIONSCOUNT = 4;
        /// <summary>
        /// Starts false, so the first setQuestionSequence leaves the highest question index out of
        /// the draw and then sets this; from then on every question can be drawn.
        /// </summary>
        public bool ThereWasACar
        {
            get;
            set;
        }

        private List<Question> questions;
        private string[] roadLst;
        private int[] questionSequence;
        /// <summary>
        /// Next slot of questionSequence to hand out; setQuestionSequence resets it to 0.
        /// </summary>
        private int questionRound;

        public int[] QuestionSequence
        {
            get { return this.questionSequence; }
        }

        public int QuestionRound
        {
            get { return questionRound; }
            set { questionRound = value; }
        }

        public QuestionList(string[] roadLst)
        {
            this.roadLst = roadLst;
            this.questionSequence = new int[QUESTIONSCOUNT];
            questions = new List<Question>();

            // Each block is a question line, its answer lines, and one line starting with '*' that
            // ends the block; a line beginning "***" ends all blocks. Example: "Frage", "Ja",
            // "Nein", "*", "***" gives one question of type 0 with the two answer lines.
            int i = 2;
            int questionType = 0;

            // Any of these makes the loops throw: a question line shorter than three characters
            // (Substring), an empty line inside a block (the indexer), or a missing "***" line
            // (reads past the array end).
            while (roadLst[i].Substring(0, 3) != "***")
            {
                // Types are numbered in file order, so the n-th block becomes QuestionType n.
                Question q = new Question((QuestionType)questionType, roadLst[i++]);
                questionType++;

                while (roadLst[i][0] != '*')
                {
                    q.setAntwort = roadLst[i++];
                }

                this.questions.Add(q);
                // Skips the '*' line that closed the block.
                i++;
            }
        }

        public void setQuestion(Question item)
        {
            questions.Add(item);
        }

        public Question getQuestion(int index)
        {
            return questions.ElementAt(index);
        }

        public Question getNextQuestionInSequence()
        {
            // Reads the slot at questionRound and then advances it; the slot's value is the index
            // of the question in the list.
            return questions.ElementAt(questionSequence.ElementAt(questionRound++)); 
            
        }
        
        public Question getQuestionByType(QuestionType type)
        {
            return questions.ElementAt((int)type);
        }

        public int Length
        {
            get
            {
                return questions.Count;
            }
        }

        /// <summary>
        /// Same lookup as getQuestionByType: the type's numeric value is the list index.
        /// </summary>
        public void SetQuestionAnswer(QuestionType type, int answer)
        {
            questions.ElementAt((int)type).Correct = answer;
        }

        public Queue<SignType> getSignSequence(int startIndex, int numberOfSigns, int lastSign)
        {
            string[] parts = roadLst[1].Split(',');
            int listLength = parts.Length;

            int i = startIndex;
            bool found = false;

            // The forward search only accepts positions with at least numberOfSigns entries after
            // them. Example: list "3,1,4,2,5", startIndex 0, two signs, lastSign 4: the match is
            // at index 2, so entries 2 and 5 are returned as SignType 1 and 4.
            while (!found && i + numberOfSigns < listLength)
            {
                if (Convert.ToInt32(parts[i]) == lastSign)
                {
                    found = true;
                    // The returned signs begin right after the matched one.
                    startIndex = i + 1;
                }
                else
                {
                    i++;
                }
            }
            if (!found)
            {
                // Backward from startIndex, or from the last place with numberOfSigns entries after
                // it, down to index 0.
                i = Math.Min(startIndex, listLength - 1 - numberOfSigns);
                while (!found && i >= 0)
                {
                    if (Convert.ToInt32(parts[i]) == lastSign)
                    {
                        found = true;
                        startIndex = i + 1;
                    }
                    else
                    {
                        i--;
                    }
                }
            }

            // lastSign is absent from every position that leaves enough entries after it.
            if (!found)
            {
                throw new Exception("Sign not found in ListFile");
            }

            Queue<SignType> targSigns = new Queue<SignType>(numberOfSigns);

            for (int k = startIndex; k < startIndex + numberOfSigns; k++)
            {
                targSigns.Enqueue((SignType)(Convert.ToInt16(parts[k]) - 1));
            }

            return targSigns;
        }

        public void setSignAnswer(SignType type, bool Ausnahmeland, Random rnd)
        {

            // Correct is the index of the right answer in the question's answer list. Sign types
            // not listed here leave the answers unchanged.
            switch (type)
            {
                case SignType.noPassing: this.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 0; break;
                case SignType.PassingPermitted: this.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; break;
                case SignType.havePriority: this.getQuestionByType(QuestionType.isPriority).Correct = 0; break;
                case SignType.doNotHavePriority: this.getQuestionByType(QuestionType.isPriority).Correct = 1; break;
                case SignType.speedLimit30: this.getQuestionByType(QuestionType.speedLimit).Correct = 0; break;
                case SignType.speedLimit60: this.getQuestionByType(QuestionType.speedLimit).Correct = 1; break;
                case SignType.speedLimit90: this.getQuestionByType(QuestionType.speedLimit).Correct = 2; break;

                // Without Ausnahmeland, no limit also makes overtaking allowed; the speed answer
                // is 3 in both cases.
                case SignType.noLimit: if (Ausnahmeland) { this.getQuestionByType(QuestionType.speedLimit).Correct = 3; } else { this.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; this.SetQuestionAnswer(QuestionType.speedLimit, 3); } break;
            }
        }

        public void setCarAnswer(CarType type)
        {
            switch (type)
            {
                // whichVehicles acts like two flags: a car adds 1 and a motorcycle adds 2, so 0 is
                // none, 1 cars, 2 motorcycle and 3 both. A value that already holds the car flag
                // is left as it is.
                case CarType.blackCar: if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 0) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 1; }
                    else if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 2) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 3; }
                    // The vehicle count rises by one per vehicle and stops at answer 3.
                    if (this.getQuestionByType(QuestionType.vehicleCount).Correct < 3) { this.getQuestionByType(QuestionType.vehicleCount).Correct++; }
                    // Each car overwrites the colour, so the last car set wins; a motorcycle
                    // leaves the colour unchanged.
                    this.getQuestionByType(QuestionType.colorOfCar).Correct = 0;
                    break;
                case CarType.blueCar: if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 0) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 1; }
                    else if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 2) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 3; }
                    if (this.getQuestionByType(QuestionType.vehicleCount).Correct < 3) { this.getQuestionByType(QuestionType.vehicleCount).Correct++; }
                    this.getQuestionByType(QuestionType.colorOfCar).Correct = 1;
                    break;
                case CarType.redCar: if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 0) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 1; }
                    else if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 2) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 3; }
                    if (this.getQuestionByType(QuestionType.vehicleCount).Correct < 3) { this.getQuestionByType(QuestionType.vehicleCount).Correct++; }
                    this.getQuestionByType(QuestionType.colorOfCar).Correct = 2;
                    break;
                case CarType.whiteCar: if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 0) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 1; }
                    else if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 2) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 3; }
                    if (this.getQuestionByType(QuestionType.vehicleCount).Correct < 3) { this.getQuestionByType(QuestionType.vehicleCount).Correct++; }
                    this.getQuestionByType(QuestionType.colorOfCar).Correct = 3;
                    break;
                case CarType.motorcycle: if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 0) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 2; }
                    else if (this.getQuestionByType(QuestionType.whichVehicles).Correct == 1) { this.getQuestionByType(QuestionType.whichVehicles).Correct = 3; }
                    if (this.getQuestionByType(QuestionType.vehicleCount).Correct < 3) { this.getQuestionByType(QuestionType.vehicleCount).Correct++; }
                    break;
            }
        }

        /// <summary>
        /// Sets the order in which the questions are asked
        /// </summary>
        /// <param name="vehicleCount"></param>
        public void setQuestionSequence(int vehicleCount)
        {
            Random rnd = new Random();
            // Exclusive upper bound for rnd.Next. With six questions, the first call draws 0 to 4
            // and later calls draw 0 to 5.
            int length = this.Length;
            //Wenn die Auto-Frage generiert worden ist, nicht mehr über fahrende Autos sprechen
            if (!ThereWasACar)
            {
                length--;
                ThereWasACar = true;
            }

            

            bool hadThree = false;
            for (int i = 0; i < QUESTIONSCOUNT; i++)
            {
                QuestionSequence[i] = rnd.Next(0, length);            
                
                bool check = false;
                // Redraws until the slot holds an index not used in an earlier slot and allowed by
                // the rules below.
                do
                {
                    check = false;
                    QuestionSequence[i] = rnd.Next(0, length);

                    for (int k = 0; k < i; k++)
                    {
                        if (QuestionSequence[i] == QuestionSequence[k])
                        {
                            check = true;
                        }
                    }
                    if (!check)
                    {
                        // No vehicle question may open the round.
                        if ((QuestionSequence[i] == (int)QuestionType.colorOfCar || QuestionSequence[i] == (int)QuestionType.vehicleCount || QuestionSequence[i] == (int)QuestionType.whichVehicles) && (i == 0)) { check = true; }
                        else
                        {
                            if (QuestionSequence[i] == (int)QuestionType.colorOfCar)
                            {
                                check = true;

                                //Kontrolle, ob whichVehicles gestellt worden ist
                                for (int k = 0; k < i; k++)
                                {
                                    if (QuestionSequence[k] == (int)QuestionType.whichVehicles) { check = false; }
                                }
                                //Wenn whichVehicles noch in der Sequenz fehlt, wird er an einer zufälligen früheren Stelle eingefügt
                                if (check)
                                {
                                    // Question 5 is only allowed after question 4; if 4 is missing
                                    // it overwrites a random earlier slot other than the first,
                                    // which can drop a question already drawn (at the second slot
                                    // it takes the place of 5 itself).
                                    QuestionSequence[rnd.Next(1, i)] = (int)QuestionType.whichVehicles;
                                    check = false;
                                }
                            }
                            else
                            {
                                // The first time whichVehicles or vehicleCount is drawn while
                                // vehicleCount is 0, the pool shrinks by two from the top, so
                                // later slots cannot draw the two highest indices. The value just
                                // drawn is kept.
                                if (!hadThree)
                                {
                                    if ((QuestionSequence[i] == (int)QuestionType.whichVehicles || QuestionSequence[i] == (int)QuestionType.vehicleCount) && vehicleCount == 0)
                                    {
                                        length -= 2;
                                        hadThree = true;
                                    }
                                }
                            }
                        }
                    }

                } while (check);                    

            }
            // Makes getNextQuestionInSequence start at the first slot of the new sequence.
            this.QuestionRound = 0;
        }
    }
}
