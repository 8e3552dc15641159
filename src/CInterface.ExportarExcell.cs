/*
 * Fills an Excel workbook with a list of domain objects through Excel COM automation and returns
 * the name of the saved file. ExportarExcell copies a blank template, chosen by tipo, to a
 * uniquely named file under ruta plus m_sPathbeveumenys_Temp. It opens that copy in a new Excel
 * instance and writes a header row plus data rows to the first worksheet: one row per item, or one
 * row per course for Profesional2. Each export kind is a separate block guarded by tipo, and all
 * of them share the nFila and nColumna counters: headers go on row 1, and data starts at row 2,
 * column 1. Related names come from lookups such as get_Profesion, get_Abs, get_Cap, get_Cas,
 * get_Sap and getAll_Relaciones, and several related names are joined with " | " in one cell,
 * while cell sizes and formats come from the template because the code only sets values.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.IO;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using Excel = Microsoft.Office.Interop.Excel;

public partial class CInterface
{
    #region EXPORTAR EXCEL

    /// <summary>
    /// Exportar Profesional y sus cursos a Excell
    /// </summary>
    public string ExportarExcell(ArrayList lst, CInterface.Exportacion tipo, string ruta)
    {
        // A null list returns an empty string without touching the disk or starting Excel. An
        // empty but non-null list still copies the template, writes the header row and returns a
        // file name.
        if (lst != null)
        {
            // Starts a separate Excel process through COM before the try block. A failure here is
            // therefore not caught below, and there is nothing to quit yet.
            Excel.Application m_Excel = new Excel.ApplicationClass();
            // Every exception inside this block reaches the catch, which quits the Excel instance
            // and rethrows, so the caller sees the failure and no file name is returned.
            try
            {
                //creo un nuevo excell a partir del que hay es una copia
                string fic_excell = ruta + m_sPathbeveumenys_Temp + "export_Excel_" + DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "") + "_" + Guid.NewGuid().ToString("N") + ".xls";
                // Template choice: Profesional2 copies EnBlanco2.xls, Profesional copies
                // EnBlanco3.xls, and any other tipo, including Abs, Caps and Cas, copies
                // EnBlanco.xls. The template must already exist in the temp folder, or File.Copy
                // throws and the catch runs.
                if (tipo == CInterface.Exportacion.Profesional2)
                {
                    File.Copy(ruta + m_sPathbeveumenys_Temp + "EnBlanco2.xls", fic_excell);
                }
                else if (tipo == CInterface.Exportacion.Profesional)
                {
                    File.Copy(ruta + m_sPathbeveumenys_Temp + "EnBlanco3.xls", fic_excell);
                }
                else
                {
                    File.Copy(ruta + m_sPathbeveumenys_Temp + "EnBlanco.xls", fic_excell);
                }

                // Sets the culture for the rest of this thread's work, including after the method
                // returns. From here on ToShortDateString gives dd/MM/yyyy, which the "01/01/0001"
                // checks further down depend on. Moving this line below any date formatting
                // changes the exported text and breaks those checks.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es-ES");

                //luego lo abro
                Excel.Workbook m_Workbook = m_Excel.Workbooks.Open(fic_excell, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                //Las celdas del excell hay que ir referenciandolas
                Excel.Worksheet m_Worksheet = (Excel.Worksheet)m_Workbook.Worksheets[1];

                // Excel cell indexes are 1-based. Row 1 holds the headers, and each block resets
                // to row 2, column 1 before its data loop. The tipo blocks are mutually exclusive,
                // so each one starts with the counters at 1,1.
                int nFila = 1;
                int nColumna = 1;

                // Profesional export writes 21 headers. The data loop below must advance nColumna
                // exactly once per header in the same order, or every later value lands under the
                // wrong heading.
                if (tipo == CInterface.Exportacion.Profesional)
                {
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "NOM";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "COGNOM 1";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "COGNOM 2";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "NICK";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "DNI";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "USUARI";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "SEXE";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "PROFESSIÓ";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "OBSERVACIONS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Nº ACCESOS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "DIAS ÚLTIM ACCÉS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ROL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ABS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CAPS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CAS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "DATA NAIXAMENT";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "EMAIL PERSONAL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "TELÈFON PERSONAL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "EXPERIÈNCIA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ACTIU";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ANTIC";
                    nColumna++;

                    // Data rows start under the header. The loop resets nColumna to 1 at the end
                    // of each row.
                    nColumna = 1;
                    nFila = 2;
                    // foreach casts each ArrayList element to CProfesional. Any other element type
                    // throws InvalidCastException, which ends the export through the catch.
                    foreach (CProfesional objProfesional in lst)
                    {
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sNombre.Replace("'", "´").Replace(",", " ").Trim();
                        nColumna++;
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sApellido_1.Replace("'", "´").Replace(",", " ").Trim();
                        nColumna++;
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sApellido_2.Replace("'", "´").Replace(",", " ").Trim();
                        nColumna++;
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sNick;
                        nColumna++;
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sDni.Trim();
                        nColumna++;
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sUsuario.Trim();
                        nColumna++;
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sSexo.Trim();
                        nColumna++;
                        CProfesion objProfesion;
                        // The profession name is looked up by m_nFK_Profesion. When get_Profesion
                        // returns null the cell gets an empty string, but the column still
                        // advances so the row stays aligned.
                        objProfesion = (CProfesion)get_Profesion(objProfesional.m_nFK_Profesion);
                        if (objProfesion != null)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesion.m_sNombre_Profesion.Trim();
                        else
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                        nColumna++;
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sObservacions.Trim().Replace("&nbsp;", "");
                        nColumna++;

                        // Number of accesses from getNum_Accesos. Both branches write the count as
                        // text and advance one column; a count of 0 is written as the literal "0".
                        int nNum_Accesos = 0;
                        nNum_Accesos = objProfesional.getNum_Accesos();

                        if (nNum_Accesos == 0)
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "0";
                            nColumna++;
                        }
                        else
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = nNum_Accesos.ToString().Trim();
                            nColumna++;
                        }

                        // The new CAcceso_Profesional is replaced at once by get_Acceso's result.
                        // A null result means no recorded access and produces "-" in the DIAS
                        // ÚLTIM ACCÉS column.
                        CAcceso_Profesional objAcceso_Profesional = new CAcceso_Profesional();
                        objAcceso_Profesional = objProfesional.get_Acceso();
                        if (objAcceso_Profesional != null)
                        {
                            // Days since the last access are the whole days of the difference from
                            // now, truncated: 3 days and 20 hours gives 3, and a gap under 24
                            // hours gives 0.
                            TimeSpan objFecha = DateTime.Now - objAcceso_Profesional.m_dFecha;

                            int nDias;
                            nDias = objFecha.Days;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = nDias.ToString();
                            nColumna++;
                        }
                        else
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "-";
                            nColumna++;
                        }

                        // m_nFK_Rol values 1 to 7 map to role labels. Any other value leaves the
                        // cell as the template had it, and the column still advances below.
                        if (objProfesional.m_nFK_Rol == 1) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Invitat";
                        if (objProfesional.m_nFK_Rol == 2) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Responsable";
                        if (objProfesional.m_nFK_Rol == 3) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Referent";
                        if (objProfesional.m_nFK_Rol == 4) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Comissió Tècnica";
                        if (objProfesional.m_nFK_Rol == 5) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Administrador/a";
                        if (objProfesional.m_nFK_Rol == 6) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Públic";
                        if (objProfesional.m_nFK_Rol == 7) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Administratiu/va";

                        // The ROL column advances unconditionally, whether or not a label was
                        // written.
                        nColumna++;

                        ArrayList lstRel_Profesional_Abs;
                        // Collects the ABS names related to this professional into one cell.
                        // Value2 is an object, so += concatenates onto whatever the cell holds; on
                        // an empty template cell that starts as null and becomes the first name.
                        // The counter i counts only ABS that were found, so the separator goes
                        // before the second and later names: "A", then "A | B".
                        lstRel_Profesional_Abs = getAll_Relaciones(objProfesional.m_nPK_Profesional, "profesional", "abs");
                        if (lstRel_Profesional_Abs != null)
                        {
                            int i = 0;
                            foreach (CRelacion objRelacion in lstRel_Profesional_Abs)
                            {
                                // Only relations stored with side A "profesional" and side B "abs"
                                // are used. A relation stored the other way round is skipped and
                                // adds nothing to the cell.
                                if (objRelacion.m_stipoElementoA.Trim() == "profesional" && objRelacion.m_stipoElementoB.Trim() == "abs")
                                {
                                    int nPk_profesional = -1;
                                    // Because the enclosing test already requires side A to be
                                    // "profesional", the id passed to get_Abs comes from
                                    // m_nElementoB, which holds the ABS key.
                                    if (objRelacion.m_stipoElementoA.Trim() == "abs")
                                        nPk_profesional = objRelacion.m_nElementoA;
                                    else
                                        nPk_profesional = objRelacion.m_nElementoB;
                                    // The second argument to get_Abs is an empty string. A null
                                    // result adds nothing and does not advance i, so the next
                                    // found name still gets no leading separator if it is the
                                    // first found.
                                    CAbs objAbs = (CAbs)get_Abs(nPk_profesional, "");
                                    if (objAbs != null)
                                    {
                                        if (i == 0)
                                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += objAbs.m_sNombreAbs;
                                        else
                                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += " | " + objAbs.m_sNombreAbs;
                                        i++;
                                    }
                                    else
                                    {
                                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                                    }
                                }
                            }
                        }
                        else
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                        }
                        // One column per relation type regardless of how many names were joined,
                        // so the CAPS column follows.
                        nColumna++;

                        ArrayList lstRel_Profesional_Cap;
                        // Same joining as the ABS column, for relations of type "cap": the name
                        // comes from get_Cap via m_nElementoB, and names are separated by " | ".
                        lstRel_Profesional_Cap = getAll_Relaciones(objProfesional.m_nPK_Profesional, "profesional", "cap");
                        if (lstRel_Profesional_Cap != null)
                        {
                            int i = 0;
                            foreach (CRelacion objRelacion in lstRel_Profesional_Cap)
                            {
                                // As with ABS, only relations whose side A is "profesional" and
                                // side B is "cap" contribute, and the id is taken from
                                // m_nElementoB.
                                if (objRelacion.m_stipoElementoA.Trim() == "profesional" && objRelacion.m_stipoElementoB.Trim() == "cap")
                                {
                                    int nPk_profesional = -1;
                                    if (objRelacion.m_stipoElementoA.Trim() == "cap")
                                        nPk_profesional = objRelacion.m_nElementoA;
                                    else
                                        nPk_profesional = objRelacion.m_nElementoB;
                                    CCap objCAP = (CCap)get_Cap(nPk_profesional, "");
                                    if (objCAP != null)
                                    {
                                        if (i == 0)
                                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += objCAP.m_sNombre_Cap;
                                        else
                                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += " | " + objCAP.m_sNombre_Cap;
                                        i++;
                                    }
                                    else
                                    {
                                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                                    }
                                }
                            }
                        }
                        else
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                        }
                        nColumna++;

                        ArrayList lstRel_Profesional_Cas;
                        // Same joining for "cas" relations, using get_Cas and m_sNombre_Cas. It
                        // fills the CAS column, the last of the three relation columns.
                        lstRel_Profesional_Cas = getAll_Relaciones(objProfesional.m_nPK_Profesional, "profesional", "cas");
                        if (lstRel_Profesional_Cas != null)
                        {
                            int i = 0;
                            foreach (CRelacion objRelacion in lstRel_Profesional_Cas)
                            {
                                // Only profesional-to-cas relations count, with the id read from
                                // m_nElementoB.
                                if (objRelacion.m_stipoElementoA.Trim() == "profesional" && objRelacion.m_stipoElementoB.Trim() == "cas")
                                {
                                    int nPk_profesional = -1;
                                    if (objRelacion.m_stipoElementoA.Trim() == "cas")
                                        nPk_profesional = objRelacion.m_nElementoA;
                                    else
                                        nPk_profesional = objRelacion.m_nElementoB;
                                    CCas objCAS = (CCas)get_Cas(nPk_profesional, "");
                                    if (objCAS != null)
                                    {
                                        if (i == 0)
                                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += objCAS.m_sNombre_Cas;
                                        else
                                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += " | " + objCAS.m_sNombre_Cas;
                                        i++;
                                    }
                                    else
                                    {
                                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                                    }
                                }
                            }
                        }
                        else
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                        }
                        nColumna++;

                        // A DateTime that was never set is DateTime.MinValue, whose es-ES short
                        // date is "01/01/0001", so an unset birth date exports as an empty cell.
                        // Any other date is written as dd/MM/yyyy text, not as an Excel date
                        // value.
                        if (objProfesional.m_dFechaNacimiento.ToShortDateString().ToString() != "01/01/0001") ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_dFechaNacimiento.ToShortDateString();
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sEmail.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sTelefono.Trim();
                        nColumna++;

                        // m_dFechaAp fills the EXPERIÈNCIA column using the same unset-date rule:
                        // a default value gives an empty cell.
                        if (objProfesional.m_dFechaAp.ToShortDateString().ToString() != "01/01/0001") ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_dFechaAp.ToShortDateString();
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                        nColumna++;

                        // Booleans export as "Sí" or "No" with an accent here, while the Abs and
                        // Caps exports write "Si" without one for some flags.
                        if (objProfesional.m_bActivo) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Sí";
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "No";
                        nColumna++;

                        if (objProfesional.m_bAntiguo) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Sí";
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "No";
                        nColumna++;

                        // End of one professional: move to the next row and back to column 1.
                        nFila++;
                        nColumna = 1;
                    }
                }

                // Profesional2 writes a 6-column header: a blank first header over the sequence
                // numbers, then course name, course dates, full name, ABS names and email.
                if (tipo == CInterface.Exportacion.Profesional2)
                {
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = " ";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "NOM CURS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "DATAS INICI/FINAL DEL CURS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "NOM COMPLET REFERENT";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ABS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CORREU";
                    nColumna++;

                    // The counters are reset, although they are already 1 and 2 once the header is
                    // written.
                    nColumna = 1;
                    nFila = 2;
                    // Produces one row per course rather than per professional. A professional
                    // whose getAll_myCursos returns null contributes no rows, and the
                    // professional's fields repeat on each of their course rows.
                    foreach (CProfesional objProfesional in lst)
                    {
                        ArrayList lstCursos;
                        // getAll_myCursos is called with an empty string argument.
                        lstCursos = objProfesional.getAll_myCursos("");
                        if (lstCursos != null)
                        {
                            foreach (CCurso objCurso in lstCursos)
                            {
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = nFila - 1;
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCurso.m_sNombre.Trim();
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCurso.m_dInicio.ToShortDateString().Trim() + " - " + objCurso.m_dFin.ToShortDateString().Trim();
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sNombre.Replace("'", "´").Replace(",", " ").Trim() + " " + objProfesional.m_sApellido_1.Replace("'", "´").Replace(",", " ").Trim() + " " + objProfesional.m_sApellido_2.Replace("'", "´").Replace(",", " ").Trim(); ;
                                nColumna++;
                                ArrayList lstRel_Profesional_Abs;
                                // The ABS list is fetched again for every course row of the same
                                // professional, so each of those rows shows the same joined ABS
                                // names.
                                lstRel_Profesional_Abs = getAll_Relaciones(objProfesional.m_nPK_Profesional, "profesional", "abs");
                                if (lstRel_Profesional_Abs != null)
                                {
                                    int i = 0;
                                    foreach (CRelacion objRelacion in lstRel_Profesional_Abs)
                                    {
                                        // Same filter and id choice as the Profesional export:
                                        // only profesional-to-abs relations count, and the ABS key
                                        // comes from m_nElementoB.
                                        if (objRelacion.m_stipoElementoA.Trim() == "profesional" && objRelacion.m_stipoElementoB.Trim() == "abs")
                                        {
                                            int nPk_profesional = -1;
                                            if (objRelacion.m_stipoElementoA.Trim() == "abs")
                                                nPk_profesional = objRelacion.m_nElementoA;
                                            else
                                                nPk_profesional = objRelacion.m_nElementoB;
                                            CAbs objAbs = (CAbs)get_Abs(nPk_profesional, "");
                                            if (objAbs != null)
                                            {
                                                if (i == 0)
                                                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += objAbs.m_sNombreAbs;
                                                else
                                                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += " | " + objAbs.m_sNombreAbs;
                                                i++;
                                            }
                                            else
                                            {
                                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                                }
                                nColumna++;

                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesional.m_sEmail.Trim();

                                // The email column is the last one, so the row ends without
                                // advancing nColumna, and the counters move to the next row.
                                nFila++;
                                nColumna = 1;
                            }
                        }
                    }

                }

                // Abs export writes 46 headers. They include five fixed referent slots of three
                // columns each (name, profession, email). The data loop keeps that slot block
                // exactly 15 columns wide so that CAP and the later columns always line up.
                if (tipo == CInterface.Exportacion.Abs)
                {
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ABS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "TIPUS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "SALUT I BARRIS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ATESOS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ASIGNATS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "METGES";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "INFERMERS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "DIRECTOR";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "EMAIL DIRECTOR";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ADJUNT";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "EMAIL ADJUNT";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "AMBIT";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "REGIÓ SANITÀRIA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "REFERENT 1";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "PROFESSIÓ";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "E-MAIL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "REFERENT 2";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "PROFESSIÓ";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "E-MAIL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "REFERENT 3";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "PROFESSIÓ";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "E-MAIL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "REFERENT 4";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "PROFESSIÓ";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "E-MAIL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "REFERENT 5";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "PROFESSIÓ";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "E-MAIL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CAP";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CAS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "SAP";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ENTITAT GESTORA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "COMARCA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ADREÇA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CP";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "MUNICIPI";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "TEL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "FORMACIO REALITZADA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ESTAT";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "FORMAT";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "OBSERVACIONS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ANYSESSIONS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "DATA1";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "DATA2";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "DATA3";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "DATA4";
                    nColumna++;



                    nColumna = 1;
                    nFila = 2;
                    // Each element must be a CAbs, or the cast throws and the catch ends the
                    // export.
                    foreach (CAbs objAbs in lst)
                    {
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sNombreAbs.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sTipoAbs.Trim();
                        nColumna++;

                        // SALUT I BARRIS is written as "Si" or "No" from m_bSalutBarris.
                        if (objAbs.m_bSalutBarris) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Si";
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "No";
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_nAtendidos2010.ToString().Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_nAsignados2010.ToString().Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sMedicos.ToString().Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sEnfermeria.ToString().Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sDirector.ToString().Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sDirector_mail.ToString().Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sAdjunto.ToString().Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sAdjunto_mail.ToString().Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_CAmbito.m_sNombre_Ambito.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_CRegionSanitaria.m_sNombre_RegionSanitaria.Trim();
                        nColumna++;

                        //Relaciones
                        ArrayList lstRel_Abs_ProfR;
                        // Referents are professionals related to this ABS. The loop writes at most
                        // five of them, three cells each, and i counts how many slots were filled.
                        lstRel_Abs_ProfR = getAll_Relaciones(objAbs.m_nPK_Abs, "abs", "profesional");
                        if (lstRel_Abs_ProfR != null)
                        {
                            int i = 0;
                            foreach (CRelacion objRelacion in lstRel_Abs_ProfR)
                            {
                                int nPk_profesional = -1;
                                // The professional key is taken from whichever side of the
                                // relation is typed "profesional", so both relation orientations
                                // work here, unlike the profesional-to-abs filter in the
                                // Profesional export.
                                if (objRelacion.m_stipoElementoA.Trim() == "profesional")
                                    nPk_profesional = objRelacion.m_nElementoA;
                                else
                                    nPk_profesional = objRelacion.m_nElementoB;
                                // A relation whose professional is not found is skipped and takes
                                // no slot, so it leaves no gap between referents.
                                CProfesional objProf = (CProfesional)get_Profesional(nPk_profesional, "", "");
                                if (objProf != null)
                                {
                                    CProfesion objProfesion = (CProfesion)get_Profesion(objProf.m_nFK_Profesion);
                                    // Only i values 0 to 4 are written, giving five referents. A
                                    // sixth or later related professional is ignored, and i stays
                                    // at 5.
                                    if (i <= 4)
                                    {
                                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProf.m_sNombre.Trim() + " " + objProf.m_sApellido_1.Trim();
                                        nColumna++;
                                        if (objProfesion != null)
                                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProfesion.m_sNombre_Profesion.Trim();
                                        else
                                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                        nColumna++;
                                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objProf.m_sEmail.Trim();
                                        nColumna++;
                                        i++;
                                    }
                                }
                            }

                            // The padding blocks fill the unused referent slots so the block
                            // always spans 15 columns. With i referents written, 15 - 3*i blanks
                            // follow: for example 2 referents use 6 cells and get 9 blanks. With 5
                            // referents no padding runs, and when getAll_Relaciones returns null
                            // the else branch writes all 15 blanks.
                            if (i == 0)
                            {
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                            }

                            // One referent written, so 12 blank cells complete the four remaining
                            // slots.
                            if (i == 1)
                            {
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                            }

                            // Two referents written, so 9 blank cells complete the block.
                            if (i == 2)
                            {
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                            }
                            // Three referents written, so 6 blank cells complete the block.
                            if (i == 3)
                            {
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                            }

                            // Four referents written, so 3 blank cells complete the last slot.
                            if (i == 4)
                            {
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                                ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                                nColumna++;
                            }
                        }
                        else
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                        }

                        ArrayList lstRel_Abs_Cap;
                        // CAP names related to this ABS are joined with " | " into one cell. No
                        // type filter is applied: the CAP key is taken from side A when side A is
                        // "cap" and from side B otherwise.
                        lstRel_Abs_Cap = getAll_Relaciones(objAbs.m_nPK_Abs, "abs", "cap");
                        if (lstRel_Abs_Cap != null)
                        {
                            int i = 0;
                            foreach (CRelacion objRelacion in lstRel_Abs_Cap)
                            {
                                int nPk_profesional = -1;
                                if (objRelacion.m_stipoElementoA.Trim() == "cap")
                                    nPk_profesional = objRelacion.m_nElementoA;
                                else
                                    nPk_profesional = objRelacion.m_nElementoB;
                                CCap objCap = (CCap)get_Cap(nPk_profesional, "");
                                if (objCap != null)
                                {
                                    // i counts only CAPs found by get_Cap, so the first found name
                                    // has no leading separator even if earlier lookups returned
                                    // null.
                                    if (i == 0)
                                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += objCap.m_sNombre_Cap;
                                    else
                                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += " | " + objCap.m_sNombre_Cap;
                                    i++;
                                }
                                else
                                {
                                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                                }
                            }
                        }
                        else
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                        }
                        nColumna++;

                        ArrayList lstRel_Abs_CAS;
                        // Same joining for CAS names in the next column, with the key taken from
                        // whichever side is typed "cas", or side B otherwise.
                        lstRel_Abs_CAS = getAll_Relaciones(objAbs.m_nPK_Abs, "abs", "cas");
                        if (lstRel_Abs_CAS != null)
                        {
                            int i = 0;
                            foreach (CRelacion objRelacion in lstRel_Abs_CAS)
                            {
                                int nPk_profesional = -1;
                                if (objRelacion.m_stipoElementoA.Trim() == "cas")
                                    nPk_profesional = objRelacion.m_nElementoA;
                                else
                                    nPk_profesional = objRelacion.m_nElementoB;
                                CCas objCAS = (CCas)get_Cas(nPk_profesional, "");
                                if (objCAS != null)
                                {
                                    if (i == 0)
                                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += objCAS.m_sNombre_Cas;
                                    else
                                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += " | " + objCAS.m_sNombre_Cas;
                                    i++;
                                }
                                else
                                {
                                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                                }
                            }
                        }
                        else
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 += "";
                        }
                        nColumna++;

                        // The SAP name is looked up by m_nFK_Sap. A null result writes an empty
                        // cell, and both branches advance one column.
                        CSap objSAP = (CSap)get_Sap(objAbs.m_nFK_Sap, "");
                        if (objSAP != null)
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objSAP.m_sNombre_Sap.Trim();
                            nColumna++;
                        }
                        else
                        {
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                            nColumna++;
                        }

                        //ENTITAT GESTORA
                        if (objAbs.m_sEntidadGestora != null)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sEntidadGestora.Trim();
                        else
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_CComarca.m_sNombre_Comarca.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sDireccion.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sCp.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sMunicipio.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sTelefono.Trim();
                        nColumna++;

                        // FORMACIO REALITZADA is written as "Sí" or "No", followed by the training
                        // state, format and observation texts.
                        if (objAbs.m_bFormacionRealizada) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Sí";
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "No";
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sEstadoFormacion.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sFormato.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_sObservacionFormacion.Trim();
                        nColumna++;

                        // ANYSESSIONS shows the number only when it is greater than 0; zero or a
                        // negative value exports as an empty cell.
                        if (objAbs.m_nAny_sessions > 0) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_nAny_sessions.ToString();
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                        nColumna++;

                        //D1
                        if (objAbs.m_dtData1.ToShortDateString() != "01/01/0001") ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_dtData1.ToShortDateString().Trim();
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                        // DATA1 to DATA4 each treat a default DateTime, which formats as
                        // "01/01/0001" under es-ES, as unset and leave the cell empty. Other dates
                        // are written as dd/MM/yyyy text.
                        nColumna++;

                        //D2
                        if (objAbs.m_dtData2.ToShortDateString() != "01/01/0001") ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_dtData2.ToShortDateString().Trim();
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                        nColumna++;

                        //D3
                        if (objAbs.m_dtData3.ToShortDateString() != "01/01/0001") ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_dtData3.ToShortDateString().Trim();
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                        nColumna++;

                        //D4
                        if (objAbs.m_dtData4.ToShortDateString() != "01/01/0001") ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objAbs.m_dtData4.ToShortDateString().Trim();
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "";
                        nColumna++;

                        // After DATA4 the row has used all 46 columns, so the counters move to the
                        // next ABS.
                        nFila++;
                        nColumna = 1;
                    }
                }

                // Caps export has 8 columns. Region, comarca and municipality names are read
                // through objects held by each CCap rather than through separate lookups.
                if (tipo == CInterface.Exportacion.Caps)
                {
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CAP";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "REGIÓ SANITÀRIA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "COMARCA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "MUNICIPI";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ADREÇA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CP";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "TEL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ACTIU";
                    nColumna++;

                    nColumna = 1;
                    nFila = 2;
                    // Each element must be a CCap; any other type throws and the catch ends the
                    // export.
                    foreach (CCap objCAP in lst)
                    {
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAP.m_sNombre_Cap.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAP.m_CRegionSanitaria.m_sNombre_RegionSanitaria.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAP.m_CComarca.m_sNombre_Comarca.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAP.m_CMunicipio.m_sNombre_Municipio.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAP.m_sDireccion_Cap.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAP.m_sCp_Cap.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAP.m_sTelefono_Cap.Trim();
                        nColumna++;

                        // ACTIU is written as "Si" or "No" from m_bActivo_Cap.
                        if (objCAP.m_bActivo_Cap) ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Si";
                        else ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "No";
                        nColumna++;

                        nFila++;
                        nColumna = 1;
                    }
                }

                // Cas export has 10 columns, the last one decoding m_nTipusCoordinacio into a text
                // label.
                if (tipo == CInterface.Exportacion.Cas)
                {
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CAS";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "COORDINADOR";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "EMAIL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "REGIÓ SANITÀRIA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "COMARCA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "MUNICIPI";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "ADREÇA";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "CP";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "TEL";
                    nColumna++;
                    ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "TIPUS COORDINACIÓ";
                    nColumna++;

                    nColumna = 1;
                    nFila = 2;
                    // Each element must be a CCas; any other type throws and the catch ends the
                    // export.
                    foreach (CCas objCAS in lst)
                    {
                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAS.m_sNombre_Cas.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAS.m_sCoordinador.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAS.m_sMail_Coordinador.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAS.m_CRegionSanitaria.m_sNombre_RegionSanitaria.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAS.m_CComarca.m_sNombre_Comarca.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAS.m_CMunicipio.m_sNombre_Municipio.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAS.m_sDireccion.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAS.m_sCp.Trim();
                        nColumna++;

                        ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = objCAS.m_sTelf.Trim();
                        nColumna++;

                        // Codes 2, 4 and 7 are single coordination types. The combined labels
                        // match sums of those codes: 6 = 2 + 4, 9 = 2 + 7, 11 = 4 + 7 and 13 = 2 +
                        // 4 + 7. Code 0 writes "-". Any other value leaves the cell as the
                        // template had it, and the column still advances.
                        if (objCAS.m_nTipusCoordinacio == 0)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "-";
                        else if (objCAS.m_nTipusCoordinacio == 2)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Sessions clíniques a l'equip de l'ABS";
                        else if (objCAS.m_nTipusCoordinacio == 4)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Reunions amb referent ABS";
                        else if (objCAS.m_nTipusCoordinacio == 7)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Per correu electrònic o telèfon";
                        else if (objCAS.m_nTipusCoordinacio == 6)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Sessions clíniques a l'equip de l'ABS, Reunions amb referent ABS";
                        else if (objCAS.m_nTipusCoordinacio == 11)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Reunions amb referent ABS, Per correu electrònic o telèfon";
                        else if (objCAS.m_nTipusCoordinacio == 13)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Sessions clíniques a l'equip de l'ABS, Reunions amb referent ABS, Per correu electrònic o telèfon";
                        else if (objCAS.m_nTipusCoordinacio == 9)
                            ((Excel.Range)m_Worksheet.Cells[nFila, nColumna]).Value2 = "Sessions clíniques a l'equip de l'ABS, Per correu electrònic o telèfon";
                        nColumna++;

                        // Next CAS on the next row, back to column 1.
                        nFila++;
                        nColumna = 1;
                    }
                }

                //End File
                //Ok, con esto ya esta todo relleno, pues yo no he modificado el tamaño, formato, etc
                //de las celdas directamente desde c#
                //esto se hace a mano previamente sobre el excell en blanco y luego c# lo abre y rellena

                m_Workbook.Save();
                // Save writes to the copied file opened earlier, in the template's own format, and
                // Quit then closes this Excel instance. Only after both succeed is the name
                // returned.
                m_Excel.Quit();

                string sArchivo;
                // Returns only the file name after the last backslash, so the caller must join it
                // with ruta and m_sPathbeveumenys_Temp to reach the file. For example
                // "...\export_Excel_X.xls" gives "export_Excel_X.xls"; with no backslash,
                // LastIndexOf gives -1, and adding 1 returns the whole path.
                sArchivo = fic_excell.Substring(fic_excell.LastIndexOf(@"\") + 1);
                return sArchivo;
            }
            catch (Exception e)
            {
                // Asks the Excel instance started at the top of the method to quit before
                // rethrowing, so any failure after it started, such as a missing template, a bad
                // cast or a failed lookup, still shuts Excel down.
                m_Excel.Quit();
                throw e;
            }
        }
        else
        {
            // Null input is the only case that returns an empty string, which callers can use to
            // tell that no export was attempted.
            return "";
        }
    }

    #endregion
}
