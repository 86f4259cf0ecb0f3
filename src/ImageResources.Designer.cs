[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
internal class ImageResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal ImageResources() {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(ResourceLookup.GetString(848), typeof(ImageResources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }

    internal static global::System.Drawing.Icon Icon1 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(849), resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    internal static byte[] Data1 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(850), resourceCulture);
            return ((byte[])(obj));
        }
    }
    
    internal static byte[] Data2 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(851), resourceCulture);
            return ((byte[])(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap1 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(852), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap2 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(853), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap3 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(854), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap4 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(855), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap5 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(856), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap6 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(857), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap7 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(858), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap8 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(859), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap9 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(860), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap10 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(861), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap11 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(862), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap12 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(863), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap13 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(864), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap14 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(865), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap15 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(866), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap16 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(867), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap17 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(868), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap18 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(869), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap19 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(870), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap20 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(871), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap21 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(872), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap22 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(873), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap23 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(874), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap24 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(875), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap25 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(876), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap26 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(877), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap27 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(878), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap28 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(879), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap29 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(880), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap30 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(881), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap31 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(882), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap32 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(883), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap33 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(884), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap34 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(885), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap35 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(886), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap36 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(887), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap37 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(888), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap38 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(889), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap39 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(890), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap40 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(891), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap41 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(892), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap42 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(893), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap43 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(894), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap44 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(895), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap45 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(896), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap46 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(897), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap47 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(898), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap48 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(899), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap49 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(900), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap50 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(901), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap51 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(902), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap52 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(903), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap53 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(904), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap54 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(905), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap55 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(906), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap56 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(907), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap57 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(908), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap58 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(909), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap59 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(910), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap60 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(911), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap61 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(912), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap62 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(913), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap63 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(914), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap64 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(915), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap65 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(916), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap66 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(917), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap67 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(918), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap68 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(919), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap69 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(920), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap70 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(921), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap71 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(922), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap72 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(923), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap73 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(924), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Icon Icon2 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(925), resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap74 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(926), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap75 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(927), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap76 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(928), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap77 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(929), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap78 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(930), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap79 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(931), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap80 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(932), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap81 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(933), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap82 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(934), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap83 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(935), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap84 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(936), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap85 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(937), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap86 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(938), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap87 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(939), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap88 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(940), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap89 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(941), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap90 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(942), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap91 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(943), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap92 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(944), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap93 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(945), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Icon Icon3 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(946), resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap94 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(947), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap95 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(948), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap96 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(949), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap97 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(950), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap98 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(951), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap99 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(952), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap100 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(953), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap101 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(954), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap102 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(955), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap103 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(956), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap104 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(957), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap105 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(958), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap106 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(959), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap107 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(960), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap108 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(961), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap109 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(962), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap110 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(195), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap111 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(963), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap112 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(964), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap113 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(965), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap114 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(966), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap115 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(967), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap116 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(968), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap117 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(969), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap118 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(970), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap119 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(971), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap120 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(972), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap121 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(344), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    internal static global::System.Drawing.Bitmap Bitmap122 {
        get {
            object obj = ResourceManager.GetObject(ResourceLookup.GetString(973), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
}
