/*
 * Minimum input lengths that the sign-up panels check before they show buttons or submit text.
 */
namespace AppConfig {
    public static class InputFieldConfig {

        public const int InputPhoneLimit = 11;
        public const int InputCodeLimit = 4;
        public const int InputNickNameLimit = 2;
        public const int InputIdentityLimit = 15;
        public const int InputNameLimit = 2;
    }
}
