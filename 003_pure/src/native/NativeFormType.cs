/*
 * Gives the two native request forms, Call and Get.
 */
namespace pure.native {
    public enum NativeFormType {
        Call,
        Get
    }
}
