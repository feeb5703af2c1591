/*
 * Declares UpdateHelper. Its static SetDirty accepts an Fsm and has an empty body, so calls to it
 * have no effect.
 */
namespace HutongGames.PlayMaker {

    public class UpdateHelper {

        public static void SetDirty(Fsm fsm) {
        }
    }
}
