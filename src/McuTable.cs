/*
 * Builds the list of supported chip descriptors from a CSV embedded in the executing assembly.
 * Each line is uppercased and split on commas into a name plus three integer sizes. Every family
 * class whose static CheckBusinessName accepts the name adds its own instance, so one line can
 * yield several entries. The list is rebuilt on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace VeldeNex
{
    class McuTable
    {
        /// <summary>
        /// Expects every line to have at least four fields, with integers in fields 1 to 3. A blank
        /// line throws on buff[1], and a non-numeric field such as a header row throws from
        /// int.Parse, which ends the whole load.
        /// </summary>
        public static List<GarlatixMcu> Analysis()
        {
            List<GarlatixMcu> GarlatixMcuList = new List<GarlatixMcu>();
            string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            Stream csvStream;
            csvStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyName + ".McuTable.csv");
            StreamReader McuDb = new StreamReader(csvStream);
            while (!McuDb.EndOfStream)
            {
                String[] buff = McuDb.ReadLine().ToUpper().Split(',');

                string mcuName = buff[0];
                int flash = int.Parse(buff[1]);
                int ram = int.Parse(buff[2]);
                int eewr = int.Parse(buff[3]);

                if (Mcu_L008.CheckBusinessName(mcuName))
                {
                    Mcu_L008 mcu = new Mcu_L008(mcuName, flash, ram, eewr);
                    GarlatixMcuList.Add(mcu);
                }

                if (Mcu_L015.CheckBusinessName(mcuName))
                {
                    Mcu_L015 mcu = new Mcu_L015(mcuName, flash, ram, eewr);
                    GarlatixMcuList.Add(mcu);
                }

                if (Mcu_L006.CheckBusinessName(mcuName))
                {
                    Mcu_L006 mcu = new Mcu_L006(mcuName, flash, ram, eewr);
                    GarlatixMcuList.Add(mcu);
                }
                if (Mcu_L005.CheckBusinessName(mcuName))
                {
                    Mcu_L005 mcu = new Mcu_L005(mcuName, flash, ram, eewr);
                    // This one name is added twice with identical sizes: mcu2 is added first with
                    // one module label, then mcu with another. The comparison works because the
                    // name was already uppercased.
                    if (mcuName == "HC32L110C6UA-SFN20")
                    {
                        Mcu_L005 mcu2 = new Mcu_L005(mcuName, flash, ram, eewr);
                        mcu2.ModuleName = "[2] 22SR2: E220-900T22S(JP) R2 [A]";
                        GarlatixMcuList.Add(mcu2);

                        mcu.ModuleName = "[3] 22L:   E220-900T22L(JP)    [H]";
                    }
                    else if (mcuName == "HC32L110C4UA-SFN20")
                    {
                        mcu.ModuleName = "[1] 22S:   E220-900T22S(JP)";
                    }
                    GarlatixMcuList.Add(mcu);
                }

                if (Mcu_L011.CheckBusinessName(mcuName))
                {
                    Mcu_L011 mcu = new Mcu_L011(mcuName, flash, ram, eewr);
                    GarlatixMcuList.Add(mcu);
                }

                if (Mcu_L022.CheckBusinessName(mcuName))
                {
                    Mcu_L022 mcu = new Mcu_L022(mcuName, flash, ram, eewr);
                    GarlatixMcuList.Add(mcu);
                }
            }
            McuDb.Close();
            csvStream.Close();
            return GarlatixMcuList;
        }
    }


}
