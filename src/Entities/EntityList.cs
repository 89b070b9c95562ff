/*
 * Builds one randomized run of road signs and vehicles, each with a start time in milliseconds,
 * and writes the matching correct answers into a QuestionList. setSequence divides the run into
 * MaxEntities slots of durationPerEntity each. presetSigns fills the first two or three slots with
 * fixed patterns of passing, priority and end-of-limit signs. Cars are then spread in time over
 * the rest of the run, and the remaining slots go at random to queued signs or car placeholders.
 * The fields geschw and lastSign carry the speed limit in force and the last preset sign between
 * these steps, and Questions holds answers for the run only after setSequence has finished.
 */
using Schilderwald.Questions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Schilderwald.Entities
{
    class EntityList
    {
        List<Entity> entities;
        QuestionList questions;
        /// <summary>
        /// Slots filled so far during setSequence; a sign placed now gets this value as its slot
        /// index.
        /// </summary>
        int entityCount;
        /// <summary>
        /// Laufzeit and delay trim each slot: a sign starts at least delay after the slot begins
        /// and at least Laufzeit before it ends. setSequence overwrites both from
        /// durationPerEntity.
        /// </summary>
        int Laufzeit = 1400;
        int delay = 700;
        /// <summary>
        /// Counts addEntity calls since setSequence last reset it; setSequence reads it to learn
        /// how many signs presetSigns placed.
        /// </summary>
        int addedEntities;
        /// <summary>
        /// Final preset sign; its enum ordinal plus one is passed to getSignSequence.
        /// </summary>
        SignType lastSign;
        /// <summary>
        /// Speed limit in force, used to turn a noLimit sign into the endlimit sign for that speed.
        /// </summary>
        LastSpeed geschw;

        /// <summary>
        /// Either flag makes presetSigns use its three-pattern branch and passes true to
        /// setSignAnswer; AusnahmelaenderohneSchild also replaces noLimit signs with endlimit
        /// signs.
        /// </summary>
        public bool Ausnahmelaender { get; set; }
        public bool AusnahmelaenderohneSchild { get; set; }
        public QuestionList Questions
        {
            get { return questions; }
        }
        public int MaxEntities
        {
            get;
            set;
        }

        public EntityList(string[] roadLst)
        {
            entities = new List<Entity>();
            // The question list is built from roadLst and owned here; setSequence and presetSigns
            // write the answers into it.
            questions = new QuestionList(roadLst);
        }

        /// <summary>
        /// Also counts the item in addedEntities, which setSequence relies on.
        /// </summary>
        public void addEntity(Entity item)
        {
            entities.Add(item);
            addedEntities++;
        }

        public Entity getEntity(int index)
        {
            // An index outside 0 to Length − 1 makes ElementAt throw ArgumentOutOfRangeException.
            return entities.ElementAt<Entity>(index);
        }

        public int Length
        {
            get { return entities.Count; }
        }

        /// <summary>
        /// Adds numberOfSigns signs and numberOfCars cars and sets their answers; numberOfSigns
        /// includes the two or three signs presetSigns places. Entities already in the list are
        /// kept, and only addedEntities is reset.
        /// </summary>
        public void setSequence(int numberOfSigns, int numberOfCars, int durationPerEntity)
        {
            Random random = new Random();

            addedEntities = 0;

            MaxEntities = numberOfCars + numberOfSigns;

            // Example: durationPerEntity 5000 gives Laufzeit 1000 and delay 500, so a sign in slot
            // 3 starts between 15500 and 18999 ms.
            Laufzeit = durationPerEntity/5;
            delay = durationPerEntity/10;


            entityCount = 0;

            // presetSigns reads geschw, so it is set first; called from here, the preset
            // end-of-limit sign is therefore endlimit60.
            geschw = LastSpeed.speed60;

            presetSigns(durationPerEntity);

            // presetSigns adds 2 or 3 signs in every branch, so entityCount is never 0 in the car
            // formula's division below.
            entityCount = addedEntities;

            // Random start index for getSignSequence; the exclusive upper bound is 42 minus the
            // entities still to place, e.g. MaxEntities 10 with 3 preset gives 0 to 34, and a
            // negative bound makes Next throw.
            int firstSign = random.Next(0, 42 - (MaxEntities - entityCount));

            int countCar = 0;
            int countPass = 0;
            int countNonMotorcycle = 0;

            float startCycle = 0;
            float finalCycle = 0;

            // The cars' time span starts where the preset slots end.
            int runtime = entityCount * durationPerEntity;

            // Car i gets a time between the previous car's time plus delay and the end of its
            // share of the remaining span; that share ends at slot entityCount + i/numberOfCars ×
            // (MaxEntities − entityCount), so the last car ends at the end of the final slot.
            for (int i = 1; i <= numberOfCars; i++)
            {
                startCycle = runtime + delay;
                // Example: entityCount 3, MaxEntities 7, two cars, durationPerEntity 5000: car 1
                // must start before (3 + 0.5 × 4) × 5000 − 1000 = 24000, and car 2 before 7 × 5000
                // − 1000 = 34000.
                finalCycle = entityCount * (1 + (((float)i/numberOfCars)* ((float)MaxEntities/entityCount - 1))) * durationPerEntity - Laufzeit; 
                
                // Random.Next throws ArgumentOutOfRangeException if startCycle is larger than
                // finalCycle; because the lower bound sits delay past the previous car, each car
                // starts later than the one before.
                runtime = random.Next((int)startCycle, (int)finalCycle);

                // Next(0, 5) covers all five CarType values, motorcycle included.
                CarType ct = (CarType)random.Next(0, 5);
                
                if (ct != CarType.motorcycle){
                    countNonMotorcycle++;
                }

                // Cars are added after the preset signs and before the queued signs, so list order
                // is not time order.
                addEntity(new Car(ct,runtime));
                questions.setCarAnswer(ct);
            }

            // Asks for the signs still missing after the preset ones. The loop below can only
            // finish if this queue and the numberOfCars car slots together fill MaxEntities.
            Queue<SignType> signQue = questions.getSignSequence(firstSign, numberOfSigns - entityCount, ((int)lastSign) + 1);

            // Each remaining slot goes to the next queued sign with 50% chance while any remain,
            // otherwise to a car. A car slot only advances entityCount, because cars already have
            // times, so the next sign moves one slot later.
            while (entityCount < MaxEntities)
            {
                if (signQue.Count > 0 && random.NextDouble() < 0.5)
                {
                    countPass++;

                    SignType st = signQue.Dequeue();

                    // A speed-limit sign updates geschw before the noLimit check. For example, a
                    // queued speedLimit90 followed by noLimit, with AusnahmelaenderohneSchild set,
                    // yields speedLimit90 and then endlimit90.
                    if (st == SignType.speedLimit30)
                    {
                        geschw = LastSpeed.speed30; 
                    }
                    else if (st == SignType.speedLimit60)
                    {
                        geschw = LastSpeed.speed60; 
                    }
                    else if (st == SignType.speedLimit90)
                    {
                        geschw = LastSpeed.speed90;
                    }

                    if (st == SignType.noLimit && AusnahmelaenderohneSchild == true)
                    {
                        if (geschw == LastSpeed.speed30)
                        {
                            st = SignType.endlimit30;
                        }
                        else if (geschw == LastSpeed.speed60)
                        {
                            st = SignType.endlimit60;
                        }
                        else if (geschw == LastSpeed.speed90)
                        {
                            st = SignType.endlimit90;
                        }
                        else
                        {
                            st = SignType.noLimit;
                        }
                    }

                    // The time falls inside slot entityCount, from its start plus delay to its end
                    // minus Laufzeit.
                    addEntity(new Sign(st, random.Next((durationPerEntity) * entityCount + delay, (durationPerEntity) * (entityCount + 1) - Laufzeit)));
                    // The answer is recorded as noLimit even when an endlimit sign was shown.
                    if (st == SignType.endlimit30 || st == SignType.endlimit60 || st == SignType.endlimit90)
                    {
                        st = SignType.noLimit;
                    }
                    // setSignAnswer gets the shared Random and one flag that is true when either
                    // exception flag is set.
                    questions.setSignAnswer(st, Ausnahmelaender || AusnahmelaenderohneSchild,random);
                    entityCount++;
                }
                else if (countCar < numberOfCars)
                {
                    countCar++;
                    entityCount++;
                }
            }
            // True only when exactly one drawn vehicle is not a motorcycle; none, or two or more,
            // give false.
            if (countNonMotorcycle == 1)
            {
                questions.ThereWasACar = true;
            }
            else
            {
                questions.ThereWasACar = false;
            }
            // Runs last, after every car and sign answer has been set.
            questions.setQuestionSequence(numberOfCars);
        }

        /// <summary>
        /// Places two or three signs in slots 0 to 2 following fixed patterns, sets their answers
        /// and records the final one in lastSign. Slot 0 times run from 0 to durationPerEntity −
        /// Laufzeit with no leading delay, while slots 1 and 2 start delay after their boundary.
        /// </summary>
        void presetSigns(int durationPerEntity)
        {
            Random random = new Random();

            // Default answers, before any sign is placed; each branch below overwrites the answers
            // for the signs it adds.
            questions.getQuestionByType(QuestionType.speedLimit).Correct = 3; // Wird immer gut gesetzt
            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; // Wird immer gut gesetzt
            questions.getQuestionByType(QuestionType.isPriority).Correct = 1; // Wird immer gut gesetzt
            questions.getQuestionByType(QuestionType.vehicleCount).Correct = 0;
            questions.getQuestionByType(QuestionType.whichVehicles).Correct = 0;

            // With either flag set, one of three patterns is drawn: end-of-limit first (33%), or a
            // second draw puts it in the middle (about 0.67 × 0.66 ≈ 44%) or last (about 23%).
            if ((Ausnahmelaender || AusnahmelaenderohneSchild) == true)
            {
                // Pattern: end-of-limit in slot 0, then a priority or passing sign in slot 1.
                if (random.NextDouble() < 0.33) //NOLIMIT KORREKT SETZTEN
                {
                    if (AusnahmelaenderohneSchild == true)
                    {
                        if (geschw == LastSpeed.speed30)
                        {
                            addEntity(new Sign(SignType.endlimit30, random.Next(0, durationPerEntity - Laufzeit)));
                        }
                        else if (geschw == LastSpeed.speed60)
                        {
                            addEntity(new Sign(SignType.endlimit60, random.Next(0, durationPerEntity - Laufzeit)));
                        }
                        else if (geschw == LastSpeed.speed90)
                        {
                            addEntity(new Sign(SignType.endlimit90, random.Next(0, durationPerEntity - Laufzeit)));
                        }
                        else
                        {
                            addEntity(new Sign(SignType.noLimit, random.Next(0, durationPerEntity - Laufzeit)));
                        }

                    }
                    else
                    {
                        addEntity(new Sign(SignType.noLimit, random.Next(0, durationPerEntity - Laufzeit)));
                    }


                    questions.getQuestionByType(QuestionType.speedLimit).Correct = 3; // Wird immer gut gesetzt


                    // Next(1, 4) gives 1, 2 or 3, and values 1 and 2 choose a priority sign, so
                    // its chance is 2 in 3.
                    if (random.Next(1, 4) < 3)
                    {
                        if (random.NextDouble() < 0.5)
                        {
                            // In every branch, havePriority sets isPriority's answer to 0 and
                            // doNotHavePriority sets it to 1; PassingPermitted sets
                            // isOvertakeAllowed to 1 and noPassing sets it to 0.
                            addEntity(new Sign(SignType.havePriority, random.Next(durationPerEntity + delay, durationPerEntity * 2 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 0; // Wird immer gut gesetzt
                            lastSign = SignType.havePriority;
                        }
                        else
                        {
                            addEntity(new Sign(SignType.doNotHavePriority, random.Next(durationPerEntity+delay, durationPerEntity * 2 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 1; // Wird immer gut gesetzt
                            lastSign = SignType.doNotHavePriority;
                        }
                    }
                    else
                    {
                        if (random.NextDouble() < 0.5)
                        {
                            addEntity(new Sign(SignType.PassingPermitted, random.Next(durationPerEntity+delay, durationPerEntity * 2 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; // Wird immer gut gesetzt
                            lastSign = SignType.PassingPermitted;
                        }
                        else
                        {
                            addEntity(new Sign(SignType.noPassing, random.Next(durationPerEntity+delay, durationPerEntity * 2 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 0; // Wird immer gut gesetzt
                            lastSign = SignType.noPassing;
                        }
                    }

                }
                else if (random.NextDouble() < 0.66) 
                {
                    int zw;
                    // Next(1, 5) yields 1..4, one case each.
                    zw = random.Next(1, 5);
                    switch (zw) 
                    {
                        case 1:
                            addEntity(new Sign(SignType.PassingPermitted, random.Next(0, durationPerEntity - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; // Wird richtig gesetzt
                            break;
                        case 2:
                            addEntity(new Sign(SignType.noPassing, random.Next(0, durationPerEntity - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 0; // Wird richtig gesetzt
                            break;
                        case 3:
                            addEntity(new Sign(SignType.havePriority, random.Next(0, durationPerEntity - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 0; // Wird richtig gesetzt
                            break;
                        case 4:
                            addEntity(new Sign(SignType.doNotHavePriority, random.Next(0, durationPerEntity - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 1; // Wird richtig gesetzt
                            break;
                    }

                    if (AusnahmelaenderohneSchild)
                    {
                        if (geschw == LastSpeed.speed30)
                        {
                            addEntity(new Sign(SignType.endlimit30, random.Next(durationPerEntity +delay, durationPerEntity * 2 - Laufzeit)));
                        }
                        else if (geschw == LastSpeed.speed60)
                        {
                            addEntity(new Sign(SignType.endlimit60, random.Next(durationPerEntity +delay, durationPerEntity * 2 - Laufzeit)));
                        }
                        else if (geschw == LastSpeed.speed90)
                        {
                            addEntity(new Sign(SignType.endlimit90, random.Next(durationPerEntity + delay, durationPerEntity * 2 - Laufzeit)));
                        }
                        else
                        {
                            addEntity(new Sign(SignType.noLimit, random.Next(durationPerEntity+delay, durationPerEntity * 2 - Laufzeit)));
                        }

                    }
                    else
                    {
                        addEntity(new Sign(SignType.noLimit, random.Next(durationPerEntity + delay, durationPerEntity * 2 - Laufzeit)));
                    }


                    questions.getQuestionByType(QuestionType.speedLimit).Correct = 3; // Wird immer gut gesetzt

                    // zw 1 or 2 means slot 0 held a passing sign, so slot 2 gets a priority sign;
                    // zw 3 or 4 gives the reverse.
                    if (zw < 3)
                    {
                        if (random.NextDouble() < 0.5)
                        {
                            addEntity(new Sign(SignType.havePriority, random.Next(durationPerEntity * 2 +delay, durationPerEntity * 3 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 0; // Wird immer gut gesetzt
                            lastSign = SignType.havePriority;
                        }
                        else
                        {
                            addEntity(new Sign(SignType.doNotHavePriority, random.Next(durationPerEntity * 2 + delay, durationPerEntity * 3 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 1; // Wird immer gut gesetzt
                            lastSign = SignType.doNotHavePriority;
                        }
                    }
                    else
                    {
                        if (random.NextDouble() < 0.5)
                        {
                            addEntity(new Sign(SignType.PassingPermitted, random.Next(durationPerEntity * 2 + delay, durationPerEntity * 3 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; // Wird immer gut gesetzt
                            lastSign = SignType.PassingPermitted;
                        }
                        else
                        {
                            addEntity(new Sign(SignType.noPassing, random.Next(durationPerEntity * 2 + delay, durationPerEntity * 3 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 0; // Wird immer gut gesetzt
                            lastSign = SignType.noPassing;
                        }
                    }
                }
                else //NOLIMIT KORREKT SETZTEN
                {
                    // Pattern: a passing or priority sign in slot 0, a sign of the other kind in
                    // slot 1, and end-of-limit last in slot 2. It is the only flagged pattern that
                    // sets lastSign to noLimit.
                    int zw = random.Next(1, 5);
                    switch (zw) 
                    {
                        case 1:
                            addEntity(new Sign(SignType.PassingPermitted, random.Next(0, durationPerEntity - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; // Wird richtig gesetzt
                            break;
                        case 2:
                            addEntity(new Sign(SignType.noPassing, random.Next(0, durationPerEntity - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 0; // Wird richtig gesetzt
                            break;
                        case 3:
                            addEntity(new Sign(SignType.havePriority, random.Next(0, durationPerEntity - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 0; // Wird richtig gesetzt
                            break;
                        case 4:
                            addEntity(new Sign(SignType.doNotHavePriority, random.Next(0, durationPerEntity - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 1; // Wird richtig gesetzt
                            break;
                    }

                    if (zw < 3)
                    {
                        if (random.NextDouble() < 0.5)
                        {
                            addEntity(new Sign(SignType.havePriority, random.Next(durationPerEntity +delay, durationPerEntity * 2 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 0; // Wird richtig gesetzt
                        }
                        else
                        {
                            addEntity(new Sign(SignType.doNotHavePriority, random.Next(durationPerEntity + delay, durationPerEntity * 2 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isPriority).Correct = 1; // Wird richtig gesetzt
                        }
                    }
                    else
                    {
                        if (random.NextDouble() < 0.5)
                        {
                            addEntity(new Sign(SignType.PassingPermitted, random.Next(durationPerEntity + delay, durationPerEntity * 2 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; // Wird richtig gesetzt
                        }
                        else
                        {
                            addEntity(new Sign(SignType.noPassing, random.Next(durationPerEntity +delay, durationPerEntity * 2 - Laufzeit)));
                            questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 0; // Wird richtig gesetzt
                        }
                    }

                    if (AusnahmelaenderohneSchild == true)
                    {
                        if (geschw == LastSpeed.speed30)
                        {
                            addEntity(new Sign(SignType.endlimit30, random.Next(durationPerEntity * 2 + delay, durationPerEntity * 3 - Laufzeit)));
                        }
                        else if (geschw == LastSpeed.speed60)
                        {
                            addEntity(new Sign(SignType.endlimit60, random.Next(durationPerEntity * 2 + delay, durationPerEntity * 3 - Laufzeit)));
                        }
                        else if (geschw == LastSpeed.speed90)
                        {
                            addEntity(new Sign(SignType.endlimit90, random.Next(durationPerEntity * 2 +delay, durationPerEntity * 3 - Laufzeit)));
                        }
                        else
                        {
                            addEntity(new Sign(SignType.noLimit, random.Next(durationPerEntity * 2 + delay, durationPerEntity * 3 - Laufzeit)));
                        }
                    }
                    else
                    {
                        // durationPerEntity + durationPerEntity equals durationPerEntity * 2, the
                        // same slot 2 window as in the branch above.
                        addEntity(new Sign(SignType.noLimit, random.Next(durationPerEntity + durationPerEntity + delay, durationPerEntity * 3 - Laufzeit)));
                    }

                    questions.getQuestionByType(QuestionType.speedLimit).Correct = 3; // Wird immer gut gesetzt
                    lastSign = SignType.noLimit;
                }
            }
            else
            {
                // Without flags, the pattern is either noLimit in slot 0 and a priority sign in
                // slot 1, or the priority sign first and noLimit second, at 50% each. Both set the
                // overtaking answer to 1 and speedLimit to 3.
                if (random.NextDouble() < 0.5) //NOLIMIT KORREKT SETZTEN
                {
                    addEntity(new Sign(SignType.noLimit, random.Next(0, durationPerEntity - Laufzeit)));
                    questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; // Wird immer gut gesetzt

                    questions.SetQuestionAnswer(QuestionType.speedLimit, 3);
                    if (random.NextDouble() < 0.5)
                    {
                        addEntity(new Sign(SignType.havePriority, random.Next(durationPerEntity + delay, durationPerEntity * 2 - Laufzeit)));
                        questions.getQuestionByType(QuestionType.isPriority).Correct = 0; // Wird immer gut gesetzt
                        lastSign = SignType.havePriority;
                    }
                    else
                    {
                        addEntity(new Sign(SignType.doNotHavePriority,random.Next(durationPerEntity+delay, durationPerEntity * 2 - Laufzeit)));
                        questions.getQuestionByType(QuestionType.isPriority).Correct = 1; // Wird immer gut gesetzt
                        lastSign = SignType.doNotHavePriority;
                    }
                }
                else
                {
                    if (random.NextDouble() < 0.5)
                    {
                        addEntity(new Sign(SignType.havePriority, random.Next(0, durationPerEntity - Laufzeit)));
                        questions.getQuestionByType(QuestionType.isPriority).Correct = 0; // Wird immer gut gesetzt
                    }
                    else
                    {
                        addEntity(new Sign(SignType.doNotHavePriority, random.Next(0, durationPerEntity - Laufzeit)));
                        questions.getQuestionByType(QuestionType.isPriority).Correct = 1; // Wird immer gut gesetzt
                    }

                    addEntity(new Sign(SignType.noLimit, random.Next(durationPerEntity + delay, durationPerEntity * 2 - Laufzeit)));
                    questions.getQuestionByType(QuestionType.isOvertakeAllowed).Correct = 1; // Wird immer gut gesetzt

                    questions.SetQuestionAnswer(QuestionType.speedLimit, 3);
                    lastSign = SignType.noLimit;
                }
            }
        }
    }
}
