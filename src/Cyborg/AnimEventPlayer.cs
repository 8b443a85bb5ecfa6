/*
 * Holds twenty numbered slots, each a note string plus an array of objects to hide and an array to
 * show, and one private method per slot that applies it. Each animEventDoN deactivates every
 * object in its hide array, then activates every object in its show array. The slots share no
 * state, so they can run in any order or repeatedly. Nothing here calls the methods: Unity
 * animation events and SendMessage find a method by name on the object's components, and that
 * lookup also reaches private methods. Slot N is tied only to animEventDoN, so adding a slot needs
 * three fields and a method.
 */
using UnityEngine;
using Chronos;

namespace Cyborg
{
    public class AnimEventPlayer : MonoBehaviour
    {
        /// <summary>
        /// Each slot's note is a free string serialized with the component; only the two arrays
        /// after it are read, and only by the matching animEventDo method.
        /// </summary>
        public string objectNote1;
        public GameObject[] objectsHide1;
        public GameObject[] objectsShow1;
        public string objectNote2;
        public GameObject[] objectsHide2;
        public GameObject[] objectsShow2;
        public string objectNote3;
        public GameObject[] objectsHide3;
        public GameObject[] objectsShow3;
        public string objectNote4;
        public GameObject[] objectsHide4;
        public GameObject[] objectsShow4;
        public string objectNote5;
        public GameObject[] objectsHide5;
        public GameObject[] objectsShow5;
        public string objectNote6;
        public GameObject[] objectsHide6;
        public GameObject[] objectsShow6;
        public string objectNote7;
        public GameObject[] objectsHide7;
        public GameObject[] objectsShow7;
        public string objectNote8;
        public GameObject[] objectsHide8;
        public GameObject[] objectsShow8;
        public string objectNote9;
        public GameObject[] objectsHide9;
        public GameObject[] objectsShow9;
        public string objectNote10;
        public GameObject[] objectsHide10;
        public GameObject[] objectsShow10;
        public string objectNote11;
        public GameObject[] objectsHide11;
        public GameObject[] objectsShow11;
        public string objectNote12;
        public GameObject[] objectsHide12;
        public GameObject[] objectsShow12;
        public string objectNote13;
        public GameObject[] objectsHide13;
        public GameObject[] objectsShow13;
        public string objectNote14;
        public GameObject[] objectsHide14;
        public GameObject[] objectsShow14;
        public string objectNote15;
        public GameObject[] objectsHide15;
        public GameObject[] objectsShow15;
        public string objectNote16;
        public GameObject[] objectsHide16;
        public GameObject[] objectsShow16;
        public string objectNote17;
        public GameObject[] objectsHide17;
        public GameObject[] objectsShow17;
        public string objectNote18;
        public GameObject[] objectsHide18;
        public GameObject[] objectsShow18;
        public string objectNote19;
        public GameObject[] objectsHide19;
        public GameObject[] objectsShow19;
        public string objectNote20;
        public GameObject[] objectsHide20;
        public GameObject[] objectsShow20;


        /// <summary>
        /// Hiding runs before showing, so an object listed in both arrays of slot 1 ends up active.
        /// </summary>
        private void animEventDo1()
        {
            // An empty array makes its loop do nothing; a null array, or an unassigned or
            // destroyed element, throws and stops the method before the show pass runs.
            foreach (GameObject objectToHide in objectsHide1)
            {
                // SetActive(false) takes effect at once, so the object's components run OnDisable
                // before the next element is touched.
                objectToHide.SetActive(false);
            }

            // Runs only after every hide succeeded; each SetActive(true) runs OnEnable on the
            // shown object's enabled components straight away.
            foreach (GameObject objectToShow in objectsShow1)
            {
                objectToShow.SetActive(true);
            }
        }

        /// <summary>
        /// Same hide-then-show pass for slot 2; calling it twice changes nothing more, because
        /// SetActive to the current state has no effect.
        /// </summary>
        private void animEventDo2()
        {
            foreach (GameObject objectToHide in objectsHide2)
            {
                objectToHide.SetActive(false);
            }

            // An object shown here stays out of the scene if one of its parents is inactive, since
            // SetActive only sets the object's own flag.
            foreach (GameObject objectToShow in objectsShow2)
            {
                objectToShow.SetActive(true);
            }
        }

        /// <summary>
        /// Slot 3 pass; if this component's own GameObject is in the hide list, the method still
        /// finishes both loops, because deactivating an object does not stop a method already
        /// running.
        /// </summary>
        private void animEventDo3()
        {
            foreach (GameObject objectToHide in objectsHide3)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow3)
            {
                objectToShow.SetActive(true);
            }
        }

        /// <summary>
        /// Slot 4 pass; the arrays are read when the event fires, so changing them at runtime
        /// changes what the next call hides and shows.
        /// </summary>
        private void animEventDo4()
        {
            foreach (GameObject objectToHide in objectsHide4)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow4)
            {
                objectToShow.SetActive(true);
            }
        }

        /// <summary>
        /// Slot 5 pass; an object repeated in a hide array is simply deactivated twice.
        /// </summary>
        private void animEventDo5()
        {
            foreach (GameObject objectToHide in objectsHide5)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow5)
            {
                objectToShow.SetActive(true);
            }
        }

        /// <summary>
        /// Slot 6 pass; an object activated here for the first time runs Awake and then OnEnable
        /// before the next element is processed.
        /// </summary>
        private void animEventDo6()
        {
            foreach (GameObject objectToHide in objectsHide6)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow6)
            {
                objectToShow.SetActive(true);
            }
        }

        /// <summary>
        /// Slot 7 pass. Example: with objectsHide7 = {A, B} and objectsShow7 = {B, C}, A ends
        /// inactive, B goes inactive and then active again (running OnDisable then OnEnable), and C
        /// ends active.
        /// </summary>
        private void animEventDo7()
        {
            foreach (GameObject objectToHide in objectsHide7)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow7)
            {
                objectToShow.SetActive(true);
            }
        }

        private void animEventDo8()
        {
            foreach (GameObject objectToHide in objectsHide8)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow8)
            {
                objectToShow.SetActive(true);
            }
        }

        private void animEventDo9()
        {
            foreach (GameObject objectToHide in objectsHide9)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow9)
            {
                objectToShow.SetActive(true);
            }
        }

        /// <summary>
        /// Slot 10 pass; the method takes no parameter, so the slot number in its name alone
        /// selects the arrays it reads.
        /// </summary>
        private void animEventDo10()
        {
            foreach (GameObject objectToHide in objectsHide10)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow10)
            {
                objectToShow.SetActive(true);
            }
        }


        /// <summary>
        /// Slots 11 to 20 repeat the pattern with their own arrays; no method reads another slot's
        /// fields.
        /// </summary>
        private void animEventDo11()
        {
            foreach (GameObject objectToHide in objectsHide11)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow11)
            {
                objectToShow.SetActive(true);
            }
        }

        private void animEventDo12()
        {
            foreach (GameObject objectToHide in objectsHide12)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow12)
            {
                objectToShow.SetActive(true);
            }
        }

        private void animEventDo13()
        {
            foreach (GameObject objectToHide in objectsHide13)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow13)
            {
                objectToShow.SetActive(true);
            }
        }

        private void animEventDo14()
        {
            foreach (GameObject objectToHide in objectsHide14)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow14)
            {
                objectToShow.SetActive(true);
            }
        }

        /// <summary>
        /// Slot 15 pass; it can reactivate an object another slot hid earlier, so whichever slot
        /// touched an object last decides its state.
        /// </summary>
        private void animEventDo15()
        {
            foreach (GameObject objectToHide in objectsHide15)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow15)
            {
                objectToShow.SetActive(true);
            }
        }

        private void animEventDo16()
        {
            foreach (GameObject objectToHide in objectsHide16)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow16)
            {
                objectToShow.SetActive(true);
            }
        }

        private void animEventDo17()
        {
            foreach (GameObject objectToHide in objectsHide17)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow17)
            {
                objectToShow.SetActive(true);
            }
        }

        private void animEventDo18()
        {
            foreach (GameObject objectToHide in objectsHide18)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow18)
            {
                objectToShow.SetActive(true);
            }
        }

        private void animEventDo19()
        {
            foreach (GameObject objectToHide in objectsHide19)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow19)
            {
                objectToShow.SetActive(true);
            }
        }

        /// <summary>
        /// Slot 20 is the last; another slot needs its note, both arrays and its method added
        /// together, and any animation event must name the new method exactly.
        /// </summary>
        private void animEventDo20()
        {
            foreach (GameObject objectToHide in objectsHide20)
            {
                objectToHide.SetActive(false);
            }

            foreach (GameObject objectToShow in objectsShow20)
            {
                objectToShow.SetActive(true);
            }
        }
    }
}
