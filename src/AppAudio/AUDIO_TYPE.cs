/*
 * Integer audio category codes that tell music apart from sound effects.
 */
namespace AppAudio {

    public static class AUDIO_TYPE {
        public const int MUSIC  = 1;        // music
        public const int EFFECT = 2;        // 音效
    }


}
