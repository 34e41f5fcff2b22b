using System;

namespace MuHonix {
  
  public class Program
  {
      [STAThread]
      public static void Main()
      {
         __InitModule__();
      }
      
      private static void __InitModule__()
      {
          MuHonix.EnsureInitialized();
          MuHonix.InitializeDefaults();
          MuHonix.RunGame();
          GraphABC_implementation______.GraphABC_implementation______.__FinalizeModule__();
          PABCSystem_implementation______.PABCSystem_implementation______.__FinalizeModule__();
          
      }
  }

}
