namespace ALRINOR.Zeno.Utilities
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource
    {
        static Resource()
        {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }

        public partial class Attribute
        {
            static Attribute()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Attribute()
            {
            }
        }

        public partial class Drawable
        {
            public static int autocad_sym100_pin_circle_square = 2130837504;
            public static int autocad_sym2_plus = 2130837505;
            public static int autocad_sym32_dot_circle = 2130837506;
            public static int autocad_sym33_circle = 2130837507;
            public static int autocad_sym34_plus_circle = 2130837508;
            public static int autocad_sym35_cross_circle = 2130837509;
            public static int autocad_sym36_pin_circle = 2130837510;
            public static int autocad_sym3_cross = 2130837511;
            public static int autocad_sym4_pin = 2130837512;
            public static int autocad_sym64_dot_square = 2130837513;
            public static int autocad_sym65_square = 2130837514;
            public static int autocad_sym66_plus_square = 2130837515;
            public static int autocad_sym67_cross_square = 2130837516;
            public static int autocad_sym68_pin_square = 2130837517;
            public static int autocad_sym96_dot_circle_square = 2130837518;
            public static int autocad_sym97_circle_square = 2130837519;
            public static int autocad_sym98_plus_circle_square = 2130837520;
            public static int autocad_sym99_cross_circle_square = 2130837521;

            static Drawable()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Drawable()
            {
            }
        }
    }
}
