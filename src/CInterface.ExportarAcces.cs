/*
 * Exports a list of professionals, ABS, CAPs, CAS, courses or enrolments into a new Access
 * database file, then compresses that file. ExportarAcces copies an empty template database under
 * a unique name, opens an OleDb connection on it and creates one table, BASEDADES, whose columns
 * depend on the export type. It then walks the list and builds one INSERT per item by
 * concatenating quoted text values, looking up related records through getAll_Relaciones and the
 * get_ lookup methods. Finally it closes the connection, calls DisConnectODBC and Comprimir, and
 * returns the connection state or the exception message.
 */
using System;
using System.Collections;
using System.Resources;


using System.Data.OleDb;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;

public partial class CInterface
{

    #region ExportarAcces
    /// <summary>
    /// Exportar els profesionals, abs, cap, cas, cursos o inscripcions a una base de dades Access comprimida
    /// </summary>
    /// <returns>L'estat de la connexió abans de tancar-la, o el missatge d'error si l'exportació falla</returns>
    public string ExportarAcces(ArrayList lst, Exportacion tipo,string ruta)
    {
        // The returned string is either the name of the connection state, taken just before
        // closing, or the message of any exception caught by the outer handler. Callers tell
        // success from failure by that text alone.
        string sRetorn = "";
        try
        {
            sRetorn = "";
            
           // Every working file lives in this folder, made by joining the caller's path and a
           // class field with no separator in between. The field's value must therefore supply any
           // slash the two need so that the template name added below resolves.
           string sPathTemp=  ruta + m_sPathbeveumenys_Temp;
            // The name joins the current date and time, with spaces, slashes and colons removed,
            // to a Guid in "N" format (32 hex digits, no dashes). Two exports started in the same
            // second still get distinct files, so concurrent calls never copy onto the same
            // target.
            string file_name = "exportAcces_" + System.DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "") + "_" + Guid.NewGuid().ToString("N") + ".mdb";
            // File.Copy without an overwrite flag throws if the target already exists, which the
            // Guid in the name keeps from happening. It also throws when the template is missing,
            // and the outer catch then returns that message.
            File.Copy(sPathTemp + "vacio.mdb", sPathTemp + file_name);
            // The connection string names the Jet 4.0 OLE DB provider, which opens .mdb files. The
            // connection is stored in a class field, so the outer catch can close it on failure.
            conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sPathTemp + file_name);
            conn.Open();

            // ConnectODBC is called after the Access connection is open, and DisConnectODBC is
            // called in both the success and the error paths. This gives every lookup made during
            // the export a paired connect and disconnect.
            ConnectODBC();

            //Creamos la tabla y sus campos
            string sCrearTabla = "";
            // Each export type appends its own column list to the same "CREATE TABLE BASEDADES("
            // prefix. Only the branch that matches tipo runs a command. Every column is
            // VARCHAR(250) except the course dates and the course schedule, which is LONGTEXT.
            try
            {

                sCrearTabla = "CREATE TABLE BASEDADES(";
                // The ABS table has 46 columns: 13 descriptive ones, five referent slots of three
                // columns each (15), then 18 for CAP, CAS, SAP, address, training fields and four
                // dates. The insert below must supply values for exactly these 46.
                if (tipo == Exportacion.Abs)
                {
                    sCrearTabla += "ABS VARCHAR(250), TIPUS VARCHAR(250), SALUT_I_BARRIS VARCHAR(250), ATESOS VARCHAR(250), ASIGNATS VARCHAR(250), METGES VARCHAR(250), INFERMERS VARCHAR(250), DIRECTOR VARCHAR(250), EMAIL_DIRECTOR VARCHAR(250),  ADJUNT VARCHAR(250), EMAIL_ADJUNT VARCHAR(250), AMBIT VARCHAR(250), REGIO_SANITARIA VARCHAR(250), REFERENT1 VARCHAR(250), PROFESSIO_R1 VARCHAR(250), EMAIL_R1 VARCHAR(250), REFERENT2 VARCHAR(250), PROFESSIO_R2 VARCHAR(250), EMAIL_R2 VARCHAR(250), REFERENT3 VARCHAR(250), PROFESSIO_R3 VARCHAR(250), EMAIL_R3 VARCHAR(250), REFERENT4 VARCHAR(250), PROFESSIO_R4 VARCHAR(250), EMAIL_R4 VARCHAR(250), REFERENT5 VARCHAR(250), PROFESSIO_R5 VARCHAR(250), EMAIL_R5 VARCHAR(250)";
                    sCrearTabla += ", CAP VARCHAR(250), CAS VARCHAR(250), SAP VARCHAR(250), ENTITAT_GESTORA VARCHAR(250), COMARCA VARCHAR(250), ADRECA VARCHAR(250), CP VARCHAR(250), MUNICIPI VARCHAR(250), TELEFON VARCHAR(250), FORMACIO_REALITZADA VARCHAR(250), ESTAT  VARCHAR(250), FORMAT VARCHAR(250), OBSERVACIONS VARCHAR(250), ANYSESSIONS VARCHAR(250), DATA1  VARCHAR(250), DATA2  VARCHAR(250), DATA3  VARCHAR(250), DATA4  VARCHAR(250)";

                    sCrearTabla += ")";


                    cmd = new OleDbCommand(sCrearTabla, conn);

                    cmd.ExecuteNonQuery(); // Inserta la Tabla


                }

                // The CAP table has 8 descriptive columns followed by the same five three-column
                // referent slots, 23 columns in all.
                if (tipo == Exportacion.Caps)
                {
                    sCrearTabla += "CAP VARCHAR(250), REGIO_SANITARIA VARCHAR(250), COMARCA VARCHAR(250), MUNICIPI VARCHAR(250), ADRECA VARCHAR(250), CP VARCHAR(250), TEL VARCHAR(250), ACTIU VARCHAR(250), REFERENT1 VARCHAR(250), PROFESSIO_R1 VARCHAR(250), EMAIL_R1 VARCHAR(250), REFERENT2 VARCHAR(250), PROFESSIO_R2 VARCHAR(250), EMAIL_R2 VARCHAR(250), REFERENT3 VARCHAR(250), PROFESSIO_R3 VARCHAR(250), EMAIL_R3 VARCHAR(250), REFERENT4 VARCHAR(250), PROFESSIO_R4 VARCHAR(250), EMAIL_R4 VARCHAR(250), REFERENT5 VARCHAR(250), PROFESSIO_R5 VARCHAR(250), EMAIL_R5 VARCHAR(250)";

                    sCrearTabla += ")";

                    cmd = new OleDbCommand(sCrearTabla, conn);
                    cmd.ExecuteNonQuery(); // Inserta la Tabla

                }
                // The professional table has 21 columns. The insert below lists them by name in
                // this same order.
                if (tipo == Exportacion.Profesional)
                {
                    sCrearTabla += "NOM VARCHAR(250), COGNOM1 VARCHAR(250), COGNOM2 VARCHAR(250), NICK VARCHAR(250), DNI VARCHAR(250), EXTERNO VARCHAR(250), SEXE VARCHAR(250), PROFESSIO VARCHAR(250), OBSERVACIONS VARCHAR(250), ACCESOS VARCHAR(250), ULTIM_ACCES VARCHAR(250), ROL VARCHAR(250), ABS VARCHAR(250), CAPS VARCHAR(250), CAS VARCHAR(250)";
                    sCrearTabla += ", DATA_NAIXAMENT VARCHAR(250), EMAIL_PERSONAL VARCHAR(250), TELEFON_PERSONAL VARCHAR(250), EXPERIENCIA VARCHAR(250), ACTIU VARCHAR(250), ANTIC VARCHAR(250)";

                    sCrearTabla += ")";

                    cmd = new OleDbCommand(sCrearTabla, conn);
                    cmd.ExecuteNonQuery(); // Inserta la Tabla

                }
                // The CAS table lists REGIO_SANITARIA before EMAIL, but the insert names its
                // columns explicitly, so the values only have to follow the insert's own column
                // list.
                if (tipo == Exportacion.Cas)
                {
                    sCrearTabla += "CAS VARCHAR(250), COORDINADOR VARCHAR(250), REGIO_SANITARIA VARCHAR(250), EMAIL VARCHAR(250), COMARCA VARCHAR(250), MUNICIPI VARCHAR(250), ADRECA VARCHAR(250), CP VARCHAR(250), TEL VARCHAR(250), TIPUS_COORDINACIO VARCHAR(250), REFERENT1 VARCHAR(250), PROFESSIO_R1 VARCHAR(250), EMAIL_R1 VARCHAR(250), REFERENT2 VARCHAR(250), PROFESSIO_R2 VARCHAR(250), EMAIL_R2 VARCHAR(250), REFERENT3 VARCHAR(250), PROFESSIO_R3 VARCHAR(250), EMAIL_R3 VARCHAR(250), REFERENT4 VARCHAR(250), PROFESSIO_R4 VARCHAR(250), EMAIL_R4 VARCHAR(250), REFERENT5 VARCHAR(250), PROFESSIO_R5 VARCHAR(250), EMAIL_R5 VARCHAR(250)";

                    sCrearTabla += ")";

                    cmd = new OleDbCommand(sCrearTabla, conn);
                    cmd.ExecuteNonQuery(); // Inserta la Tabla

                }
                // DATE_INICI and DATE_FI are DATETIME, yet the insert passes them as quoted
                // dd/MM/yyyy text. HORARI is LONGTEXT, so a schedule longer than 250 characters
                // fits.
                if (tipo == Exportacion.Curso)
                {
                    sCrearTabla += "ORGANITZAT_PER VARCHAR(250), TITOL_ACTIVITAT VARCHAR(250), DOCENT_1 VARCHAR(250), DOCENT_2 VARCHAR(250), LLOC VARCHAR(250), DATE_INICI DATETIME, DATE_FI DATETIME, DATES_INSCRIPCIONS VARCHAR(250), ALL_DATES_EVENT VARCHAR(250), HORARI LONGTEXT, CCFCPS VARCHAR(250), CREDITS VARCHAR(250), DURADA VARCHAR(250), NUMERO_ASSISTENTS VARCHAR(250)";
                    sCrearTabla += ")";

                    cmd = new OleDbCommand(sCrearTabla, conn);
                    cmd.ExecuteNonQuery(); // Inserta la Tabla

                }

                // TELEF_REF is declared VARCHAR(50), unlike the other enrolment columns, which are
                // VARCHAR(250).
                if (tipo == Exportacion.Inscripcion)
                {
                    sCrearTabla += "NOM VARCHAR(250), COGNOM_1 VARCHAR(250), COGNOM_2 VARCHAR(250), NICK VARCHAR(250), DNI VARCHAR(250), PROFESSIO VARCHAR(250), ACCESOS VARCHAR(250), ULTIMO_ACCESO VARCHAR(250), TELEF_REF VARCHAR(50), ABS_CT VARCHAR(250), EMAIL_PERSONAL VARCHAR(250), ASSISTENCIA VARCHAR(250)";
                    sCrearTabla += ")";

                    cmd = new OleDbCommand(sCrearTabla, conn);
                    cmd.ExecuteNonQuery(); // Inserta la Tabla

                }

            }
            catch (Exception ex)
            {
                //si ya existe la tabla borrar registros
                cmd = new OleDbCommand("Delete from BASEDADES", conn);
                // Any failure in table creation ends up here, and the code empties BASEDADES
                // instead of creating it. If this DELETE also fails, the exception goes to the
                // outer catch and the export stops.
                cmd.ExecuteNonQuery();
                
            }
            

            //Inserta los registros
            int i = 1;
            // iContAuxColum counts the values appended to the current row and is reset for each
            // item. The counter i grows by one per inserted row. Neither value is read later in
            // this method.
            int iContAuxColum = 0;
            string sInsertarTable;
            string sRegistros;
            // Each branch below builds two strings per item: sInsertarTable holds the column names
            // and sRegistros the comma-separated quoted values in the same order. Throughout,
            // single quotes inside values become ´ so that they cannot end the SQL string literal.
            if (tipo == Exportacion.Profesional)
            {


                // The foreach casts every element of lst to CProfesional, so a list holding any
                // other type throws an InvalidCastException, which the outer catch returns as a
                // message. A null list throws in the same way, because this branch has no null
                // check.
                foreach (CProfesional pro in lst)
                {
                    // Only active professionals are exported; inactive ones are skipped without
                    // any row being written.
                    if (pro.m_bActivo)
                    {
                        iContAuxColum = 0;
                        sInsertarTable = "";
                        sRegistros = "";
                        sInsertarTable += "NOM , COGNOM1 , COGNOM2 , NICK , DNI , EXTERNO ,SEXE , PROFESSIO , OBSERVACIONS , ACCESOS , ULTIM_ACCES , ROL , ABS , CAPS , CAS ";
                        sInsertarTable += ", DATA_NAIXAMENT , EMAIL_PERSONAL , TELEFON_PERSONAL , EXPERIENCIA , ACTIU , ANTIC ";

                        // Name fields also have commas replaced by spaces before trimming. For
                        // example, "Garcia, Ana" becomes "Garcia  Ana". Nick and DNI below only
                        // get the quote replacement.
                        sRegistros += "'" + pro.m_sNombre.Replace("'", "´").Replace(",", " ").Trim() + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + pro.m_sApellido_1.Replace("'", "´").Replace(",", " ").Trim() + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + pro.m_sApellido_2.Replace("'", "´").Replace(",", " ").Trim() + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + pro.m_sNick.Trim().Replace("'", "´") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + pro.m_sDni.Trim().Replace("'", "´") + "'";
                        iContAuxColum++;

                        // Boolean fields are written as the text 'Si' or 'No', because every
                        // column in this table is VARCHAR.
                        if (pro.m_bExterno) sRegistros += ",'Si'";
                        else sRegistros += ",'No'";
                        iContAuxColum++;

                        sRegistros += ",'" + pro.m_sSexo.Trim().Replace("'", "´") + "'";
                        iContAuxColum++;

                        // The profession is resolved from its foreign key. When get_Profesion
                        // returns null, an empty string keeps the column count intact.
                        CProfesion prof = get_Profesion(pro .m_nFK_Profesion );
                        if (prof != null) sRegistros += ",'" + prof.m_sNombre_Profesion.Trim ().Replace("'", "´") + "'";
                        else sRegistros +=  ",''";
                        iContAuxColum++;

                        
                        // A null observation becomes an empty value. Otherwise the text is trimmed
                        // and &nbsp;, <div>, </div>, <p> and </p> are stripped.
                        if (pro.m_sObservacions!=null )
                        {
                            // The stripped text is cut to its first 200 characters when longer.
                            // For example, a stripped length of 230 yields 200 characters, then
                            // trimmed, with quotes swapped one for one, so the length never grows.
                            // The cleaning chain is repeated in both branches and must stay
                            // identical.
                            if ((pro.m_sObservacions.Trim().Replace("&nbsp;", "").Replace("<div>", "").Replace("</div>", "").Replace("<p>", "").Replace("</p>", "").Length) > 200) sRegistros += ",'" + pro.m_sObservacions.Trim().Replace("&nbsp;", "").Replace("<div>", "").Replace("</div>", "").Replace("<p>", "").Replace("</p>", "").Substring(0, 200).Trim().Replace("'", "´") + "'";
                            else sRegistros += ",'" + pro.m_sObservacions.Trim().Replace("&nbsp;", "").Replace("<div>", "").Replace("</div>", "").Replace("<p>", "").Replace("</p>", "").Trim().Replace("'", "´") + "'";
                        }
                        else
                        {
                            sRegistros += ",''";
                        }
                        
                        
                        iContAuxColum++;

                        // A count of zero writes '0' and any other count writes its decimal text.
                        // Both paths produce the same result for the same number.
                        int iAccesos = 0;
                        iAccesos = pro.getNum_Accesos();
                        if (iAccesos == 0) { sRegistros += ",'0'"; iContAuxColum++; }
                        else { sRegistros += ",'" + iAccesos.ToString().Trim() + "'"; iContAuxColum++; }


                        // The new CAcceso_Profesional is replaced at once by the result of
                        // get_Acceso. Only that result decides whether a last-access date or an
                        // empty value is written.
                        CAcceso_Profesional acc = new CAcceso_Profesional();
                        acc = pro.get_Acceso();
                        if (acc != null)
                        {
                            sRegistros += ",'" + acc.m_dFecha.ToShortDateString() + "'";
                            iContAuxColum++;
                        }
                        else { sRegistros += ",''"; iContAuxColum++; }

                        // Role keys 1 through 7 map to fixed Catalan labels through separate if
                        // statements. Each value matches at most one of them.
                        if (pro.m_nFK_Rol == 1) sRegistros += ",'Invitat'";
                        if (pro.m_nFK_Rol == 2) sRegistros += ",'Responsable'";
                        if (pro.m_nFK_Rol == 3) sRegistros += ",'Referent'";
                        if (pro.m_nFK_Rol == 4) sRegistros += ",'Comissió Tècnica'";
                        if (pro.m_nFK_Rol == 5) sRegistros += ",'Administrador/a'";
                        if (pro.m_nFK_Rol == 6) sRegistros += ",'Públic'";
                        if (pro.m_nFK_Rol == 7) sRegistros += ",'Administratiu/va'";
                        iContAuxColum++;

                        //buscar los ABS
                        ArrayList lstRelaciones = getAll_Relaciones(pro.m_nPK_Profesional, "profesional", "abs");
                        // Relations are fetched for this professional, and each one is tested
                        // again to be a professional–ABS link in either direction. All matching
                        // ABS names are joined into a single ABS column.
                        if (lstRelaciones != null)
                        {
                            int numAbs =0 ;
                            bool bEscrito = false;
                            foreach (object obj in lstRelaciones)
                            {
                                CRelacion cr = (CRelacion)obj;
                                // A relation can store its two ends in either order. The pair of
                                // type strings is therefore checked both ways after trimming.
                                if ((cr.m_stipoElementoA.Trim() == "profesional" && cr.m_stipoElementoB.Trim() == "abs") || (cr.m_stipoElementoA.Trim() == "abs" && cr.m_stipoElementoB.Trim() == "profesional"))
                                {
                                    int id = -1;
                                    // The ABS id is taken from whichever side is typed "abs". For
                                    // example, with A = "profesional" and B = "abs", the id comes
                                    // from m_nElementoB.
                                    if (cr.m_stipoElementoA.Trim() == "abs") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                                    CAbs cs = get_Abs(id,"");
                                    if (cs != null)
                                    {
                                        // The first ABS name opens the value with ",' " (the quote
                                        // is left open), and later names are added with "  -  ".
                                        // With two ABS named X and Y, the text so far reads ",' X
                                        // -  Y", and the quote is closed below.
                                        if (numAbs == 0) 
                                        { sRegistros += ",' " + cs.m_sNombreAbs.Replace("'", "´"); bEscrito=true ;}
                                        else { sRegistros += "  -  " + cs.m_sNombreAbs.Replace("'", "´"); bEscrito=true ;}
                                        numAbs++;
                                    }
                                }
                            }

                            // bEscrito is set only once a name has been written. So either the
                            // open quote is closed, or, when no relation resolved to an ABS, a
                            // complete empty value is added instead; the column is filled in both
                            // cases.
                            if (bEscrito)
                                sRegistros += "'";
                            else
                                sRegistros += ",''";
                                
                        }
                        else { sRegistros += ",''"; }
                        iContAuxColum++;

                        //buscar los CAPS
                        lstRelaciones = getAll_Relaciones(pro.m_nPK_Profesional, "profesional", "cap");
                        // CAPs are joined like the ABS column. Here the first name opens with ",'"
                        // without a leading space, and later names are preceded by ",  -  ". That
                        // comma lies inside the quoted literal, so it stays in the value instead
                        // of starting a new column.
                        if (lstRelaciones != null)
                        {
                            int numCap =0 ;
                            bool bEscrito=false ;
                            foreach (object obj in lstRelaciones)
                            {
                                CRelacion cr = (CRelacion)obj;
                                if ((cr.m_stipoElementoA.Trim() == "profesional" && cr.m_stipoElementoB.Trim() == "cap") || (cr.m_stipoElementoA.Trim() == "cap" && cr.m_stipoElementoB.Trim() == "profesional"))
                                {
                                    int id = -1;
                                    if (cr.m_stipoElementoA.Trim() == "cap") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                                    CCap cs = get_Cap(id, "");
                                    if (cs != null)
                                    {
                                        // With two CAPs X and Y, the text becomes ",'X,  -  Y"
                                        // before the closing quote is appended.
                                        if (numCap == 0) 
                                        { sRegistros += ",'" + cs.m_sNombre_Cap.Replace("'", "´"); bEscrito=true; }
                                        else  
                                        { sRegistros += ",  -  " + cs.m_sNombre_Cap.Replace("'", "´"); bEscrito=true;}

                                    
                                        numCap++;
                                    }
                                }
                            }
                            // The closing quote is added only if a name was written; otherwise an
                            // empty value is written, so the CAPS column is always filled.
                            if (bEscrito) sRegistros += "'";
                            else sRegistros += ",''";
                        }
                        else { sRegistros += ",''"; }
                        iContAuxColum++;

                        //buscar los CAS
                        lstRelaciones = getAll_Relaciones(pro.m_nPK_Profesional, "profesional", "cas");
                        // CAS names follow the same scheme: a relation is matched in either
                        // direction, the first name opens the literal, and later names are
                        // preceded by " -  ".
                        if (lstRelaciones != null)
                        {
                            int numCas = 0;
                            bool bEscrito =false;
                            foreach (object obj in lstRelaciones)
                            {
                                CRelacion cr = (CRelacion)obj;
                                if ((cr.m_stipoElementoA.Trim() == "profesional" && cr.m_stipoElementoB.Trim() == "cas") || (cr.m_stipoElementoA.Trim() == "cas" && cr.m_stipoElementoB.Trim() == "profesional"))
                                {
                                    int id = -1;
                                    if (cr.m_stipoElementoA.Trim() == "cas") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                                    CCas cs = get_Cas(id, "");
                                    if (cs != null)
                                    {
                                        // With two CAS X and Y, the value becomes ",'X -  Y" once
                                        // the quote is closed below.
                                        if (numCas == 0) 
                                        { sRegistros += ",'" + cs.m_sNombre_Cas.Replace("'", "´"); bEscrito=true ; }
                                        else 
                                        { sRegistros += " -  " + cs.m_sNombre_Cas.Replace("'", "´"); bEscrito=true ; }
                                        numCas++;
                                    }
                                }
                            }
                            if (bEscrito)  sRegistros += "'";
                            else  sRegistros += ",''";
                        }
                        else { sRegistros += ",''"; }
                        // The birth date and the EXPERIENCIA date are written as short date
                        // strings, or left empty when they hold the sentinel checked below.
                        iContAuxColum++;


                        //fecha de nacimiento
                        if (pro.m_dFechaNacimiento.ToShortDateString().ToString() != "01/01/0001") sRegistros += ",'" + pro.m_dFechaNacimiento.ToShortDateString() + "'";
                        else sRegistros += ",''";
                        iContAuxColum++;

                        //EMAIL
                        sRegistros += ",'" + pro.m_sEmail.Trim().Replace("'", "´") + "'";
                        iContAuxColum++;

                        //TELEFONO
                        sRegistros += ",'" + pro.m_sTelefono.Trim().Replace("'", "´") + "'";
                        iContAuxColum++;
                        
                        //EXPERIENCIA
                        if (pro.m_dFechaAp.ToShortDateString().ToString() != "01/01/0001") sRegistros += ",'" + pro.m_dFechaAp.ToShortDateString() + "'";
                        else sRegistros += ",''";
                        // The ACTIU value written next is 'Sí' for every row, because only
                        // professionals with m_bActivo set reach this point.
                        iContAuxColum++;
                        
                        
                        //actividad
                        if (pro.m_bActivo) sRegistros += ",'Sí'"; else sRegistros += ",'No'";
                        iContAuxColum++;

                        //antic
                        if (pro.m_bAntiguo ) sRegistros += ", 'Sí'"; else sRegistros += ", 'No'";
                        iContAuxColum++;

                        // sRetorn receives the last value list built, but the method returns
                        // sEstado on success and the exception message on failure. This assignment
                        // therefore never reaches the caller.
                        sRetorn = sRegistros;
                        
                        // The column list and value list are joined into one INSERT. The 21 names
                        // must line up one for one with the 21 values appended above, or the
                        // statement fails or fills the wrong columns.
                        string sSql = "Insert into BASEDADES (" + sInsertarTable + " ) Values(" + sRegistros + ")";
                        cmd = new OleDbCommand(sSql, conn);
                        cmd.ExecuteNonQuery();

                        i++;
                    }
                }
            }

            // Unlike the professional branch, this branch checks lst for null, so a null list
            // simply produces an empty table.
            if (tipo == Exportacion.Abs)
            {

                    // Elements are cast explicitly to CAbs. Every ABS is exported, with no active
                    // filter at the row level.
                    if (lst != null)
                    {
                        foreach (object obj in lst)
                        {
                            CAbs abs = (CAbs)obj;
                            iContAuxColum = 0;
                            sInsertarTable = "";
                            sRegistros = "";
                            // The column list matches the 46 columns of the ABS table. The value
                            // list below is built in the same order: 13 fields, 15 referent
                            // values, then 18 more.
                            sInsertarTable += "ABS , TIPUS , SALUT_I_BARRIS , ATESOS , ASIGNATS , METGES , INFERMERS , DIRECTOR , EMAIL_DIRECTOR ,  ADJUNT , EMAIL_ADJUNT , AMBIT , REGIO_SANITARIA , REFERENT1 , PROFESSIO_R1 , EMAIL_R1 , REFERENT2 , PROFESSIO_R2 , EMAIL_R2 , REFERENT3 , PROFESSIO_R3 , EMAIL_R3 , REFERENT4 , PROFESSIO_R4 , EMAIL_R4 , REFERENT5 , PROFESSIO_R5 , EMAIL_R5";
                            sInsertarTable += ", CAP , CAS , SAP , ENTITAT_GESTORA , COMARCA , ADRECA , CP , MUNICIPI , TELEFON , FORMACIO_REALITZADA , ESTAT  , FORMAT , OBSERVACIONS , ANYSESSIONS , DATA1  , DATA2  , DATA3  , DATA4";


                            // ABS text values are trimmed and have quotes replaced, but commas are
                            // kept as they are, because they stay inside the quoted literal.
                            sRegistros += "'" + abs.m_sNombreAbs.Trim().Replace ("'","´") + "'";
                            iContAuxColum++;

                            sRegistros += ",'" + abs.m_sTipoAbs.Trim().Replace ("'","´") + "'";
                            iContAuxColum++;

                            
                            // The "Salut i barris" flag is written as 'Si' or 'No'.
                            if (abs.m_bSalutBarris) sRegistros += ",'Si'";
                            else sRegistros += ",'No'";
                            iContAuxColum++;

                            // The attended and assigned counts are numbers written as quoted text,
                            // because the columns are VARCHAR.
                            sRegistros += ",'" + abs.m_nAtendidos2010.ToString().Trim() + "'";
                            iContAuxColum++;

                            sRegistros += ",'" + abs.m_nAsignados2010.ToString().Trim() + "'";
                            iContAuxColum++;

                            sRegistros += ",'" + abs.m_sMedicos.ToString().Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            sRegistros += ",'" + abs.m_sEnfermeria.ToString().Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            sRegistros += ",'" + abs.m_sDirector.ToString().Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            sRegistros += ",'" + abs.m_sDirector_mail.ToString().Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            sRegistros += ",'" + abs.m_sAdjunto.ToString().Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            sRegistros += ",'" + abs.m_sAdjunto_mail.ToString().Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            // Ambit and health region are read through nested objects. A null
                            // m_CAmbito or m_CRegionSanitaria throws here, and the outer catch
                            // aborts the whole export.
                            sRegistros += ",'" + abs.m_CAmbito.m_sNombre_Ambito.Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            sRegistros += ",'" + abs.m_CRegionSanitaria.m_sNombre_RegionSanitaria.Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            //buscar los profesionales referentes del  ABS
                            ArrayList lstRelaciones = getAll_Relaciones(abs.m_nPK_Abs, "abs", "profesional");
                            // The referent block must supply exactly 15 values: five slots of
                            // name, profession and email. A null relation list jumps to the else
                            // branch, which writes all 15 as empty.
                            if (lstRelaciones != null)
                            {
                                int numRef = 0;
                                foreach (object obj2 in lstRelaciones)
                                {
                                    CRelacion cr = (CRelacion)obj2;

                                    int id =-1 ;
                                    // The professional id is taken from whichever end of the
                                    // relation is typed "profesional". The relation's types are
                                    // not checked here beyond that.
                                    if (cr.m_stipoElementoA.Trim() == "profesional") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                                    CProfesional csPro =get_Profesional(id,"","");
                                    if (csPro!=null)
                                    {
                                        CProfesion csProf= get_Profesion(csPro.m_nFK_Profesion );
                                        // An active professional fills the next slot with "Nombre
                                        // Apellido1", the profession (or empty) and the email. An
                                        // inactive one still uses a slot, but writes three empty
                                        // values. Both paths stop once numRef reaches 5, so later
                                        // relations add nothing.
                                        if (csPro!=null&&csPro.m_bActivo )
                                        {
                                            // The first five qualifying professionals fill slots 1
                                            // to 5 in the order getAll_Relaciones returns them.
                                            if (numRef <5)
                                            {
                                                sRegistros += ",'" + csPro.m_sNombre.Trim().Replace("'","´")+ " " + csPro.m_sApellido_1.Trim().Replace ("'","´")+ "'";
                                                iContAuxColum++;

                                                if (csProf  != null) sRegistros += ",'" + csProf.m_sNombre_Profesion.Trim().Replace("'", "´") + "'";
                                                else sRegistros += ",''";
                                                iContAuxColum++;

                                                sRegistros += ",'" + csPro.m_sEmail.Trim().Replace("'", "´") + "'";
                                                iContAuxColum++;
                                                numRef++;
                                            }


                                        }
                                        else if (numRef < 5)
                                        {
                                            sRegistros += ",''";
                                            iContAuxColum++;
                                            sRegistros += ",''";
                                            iContAuxColum++;
                                            sRegistros += ",''";
                                            iContAuxColum++;
                                            numRef++;
                                        }

                                    }



                                }
                                // The padding below tops the block up to 15 values by adding 3 ×
                                // (5 − numRef) empties. For example, with numRef = 2, six values
                                // are already written and the numRef == 2 case adds nine. When
                                // numRef is 5, no case matches and nothing is added.
                                if (numRef == 0)
                                {
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                }
                                // One slot filled: 3 values written plus 12 empty ones gives 15.
                                if (numRef == 1)
                                {
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                }
                                // Two slots filled: 6 values written plus 9 empty ones gives 15.
                                if (numRef == 2)
                                {
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                }
                                // Three slots filled: 9 values written plus 6 empty ones gives 15.
                                if (numRef == 3)
                                {
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                }
                                // Four slots filled: 12 values written plus 3 empty ones gives 15.
                                if (numRef == 4)
                                {
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;
                                    sRegistros += ",''"; iContAuxColum++;

                                }
                            }
                            else
                            {
                                // A null relation list means no referents, so all five slots are
                                // written as empty, 15 values.
                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;

                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;

                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;

                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;

                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;
                                sRegistros += ",''"; iContAuxColum++;

                            }




                            //buscar los CAPS
                            lstRelaciones = getAll_Relaciones(abs.m_nPK_Abs, "abs", "cap");
                            // Here the relations are used without rechecking their type pair. The
                            // id comes from the end typed "cap", or else from m_nElementoB.
                            if (lstRelaciones != null)
                            {
                                int numCap = 0;
                                bool bEscrito =false;
                                foreach (object obj3 in lstRelaciones)
                                {
                                    CRelacion cr = (CRelacion)obj3;
                                    int id = -1;
                                    if (cr.m_stipoElementoA.Trim() == "cap") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                                    CCap cs = get_Cap(id, "");
                                    if (cs != null)
                                    {
                                        // The first CAP opens the literal with ", '" and later
                                        // names are separated by two spaces only. For example, X
                                        // then Y gives ", 'X  Y" before the closing quote.
                                        if (numCap == 0) 
                                        { sRegistros += ", '" + cs.m_sNombre_Cap.Replace("'","´"); bEscrito=true ; }
                                        else 
                                        { sRegistros += "  " + cs.m_sNombre_Cap.Replace("'", "´"); bEscrito = true; }
                                        numCap++;
                                    }
                                }
                                // As in the other joined columns, the closing quote is added only
                                // if some name was written; otherwise a separate empty value fills
                                // the CAP column.
                                if (bEscrito) sRegistros += "'";
                                else sRegistros += ",''";
                            }
                            else { sRegistros += ",''"; }
                            iContAuxColum++;

                            //buscar los CAS
                            lstRelaciones = getAll_Relaciones(abs.m_nPK_Abs, "abs", "cas");
                            // CAS names for the ABS are joined with the same two-space separator,
                            // and an empty value is written when none resolves.
                            if (lstRelaciones != null)
                            {
                                int numCas = 0;
                                bool bEscrito = false; ;
                                foreach (object obj3 in lstRelaciones)
                                {
                                    CRelacion cr = (CRelacion)obj3;
                                    int id = -1;
                                    if (cr.m_stipoElementoA.Trim() == "cas") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                                    CCas cs = get_Cas(id, "");
                                    if (cs != null)
                                    {
                                        if (numCas == 0) 
                                        { sRegistros += ", '" + cs.m_sNombre_Cas.Replace("'", "´"); bEscrito=true ; }
                                        else 
                                        { sRegistros += "  " + cs.m_sNombre_Cas.Replace("'", "´"); bEscrito= true ; }
                                        numCas++;

                                        
                                    }
                                }
                                if (bEscrito) sRegistros += "'";
                                else  sRegistros += ",''";
                            }
                            else { sRegistros += ",''"; }
                            iContAuxColum++;







                            //SAP
                            CSap sap = get_Sap(abs.m_nFK_Sap, "");
                            // The SAP is looked up from its foreign key, and a missing SAP yields
                            // an empty value. The entity text that follows is null-checked before
                            // it is trimmed.
                            if (sap != null) { sRegistros += ", '" + sap.m_sNombre_Sap.Trim().Replace("'", "´") + "'"; iContAuxColum++; }
                            else { sRegistros += ", ''"; iContAuxColum++; }

                            //ENTITAT GESTORA
                            if (abs.m_sEntidadGestora != null) sRegistros += ", '" + abs.m_sEntidadGestora.Trim().Replace("'", "´") + "'";
                            else sRegistros += ",''";
                            iContAuxColum++;

                            
                            //comarca
                            sRegistros += ", '" + abs.m_CComarca.m_sNombre_Comarca.Trim().Replace("'", "´") + "'";
                            // Comarca is read through m_CComarca with no null check. The address,
                            // postal code, municipality and phone after it are also trimmed
                            // directly, so a null there throws and ends the export.
                            iContAuxColum++;

                            //adreça
                            sRegistros += ", '" + abs.m_sDireccion.Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            //codigo postal
                            sRegistros += ", '" + abs.m_sCp.Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            //municipi
                            sRegistros += ", '" + abs.m_sMunicipio.Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            //TELEFONO
                            sRegistros += ", '" + abs.m_sTelefono.Trim().Replace("'", "´") + "'";
                            iContAuxColum++;
                            
                            // Whether training was done is written as 'Sí' or 'No'. Then come the
                            // training state, format and observation text, each trimmed with
                            // quotes replaced.
                            if (abs.m_bFormacionRealizada) sRegistros += ", 'Sí'";
                            else sRegistros += ", 'No'";
                            iContAuxColum++;

                            sRegistros += ", '" + abs.m_sEstadoFormacion.Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            sRegistros += ", '" + abs.m_sFormato.Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            sRegistros += ", '" + abs.m_sObservacionFormacion.Trim().Replace("'", "´") + "'";
                            iContAuxColum++;

                            // A year of sessions that is zero or negative is exported as empty.
                            if (abs.m_nAny_sessions > 0 ) sRegistros += ", '" + abs.m_nAny_sessions.ToString() + "'";
                            else sRegistros += ",''";
                            iContAuxColum++;


                            // The four session dates use the same "01/01/0001" short-date test as
                            // the professional export to leave unset dates empty.
                            if (abs.m_dtData1.ToShortDateString() != "01/01/0001") sRegistros += ", '" + abs.m_dtData1.ToShortDateString().Trim() + "'";
                            else sRegistros += ",''";
                            iContAuxColum++;
                            
                            
                            if (abs.m_dtData2.ToShortDateString() != "01/01/0001") sRegistros += ", '" + abs.m_dtData2.ToShortDateString().Trim() + "'";
                            else sRegistros += ",''";
                            iContAuxColum++;
                            

                            
                            if (abs.m_dtData3.ToShortDateString() != "01/01/0001") sRegistros += ", '" + abs.m_dtData3.ToShortDateString().Trim() + "'";
                            else sRegistros += ",''";
                            iContAuxColum++;
                            

                            
                            if (abs.m_dtData4.ToShortDateString() != "01/01/0001") sRegistros += ", '" + abs.m_dtData4.ToShortDateString().Trim() + "'";
                            else sRegistros += ",''";
                            iContAuxColum++;
                            

                            // Every ABS item produces one INSERT with the 46 named columns.
                            string sSql = "Insert into BASEDADES (" + sInsertarTable + " ) Values(" + sRegistros + ")";
                            cmd = new OleDbCommand(sSql, conn);
                            cmd.ExecuteNonQuery();

                            i++;

                        }
                    }
              
                
            }

            // Caps are cast through the foreach variable type, and this branch has no null-list
            // guard.
            if (tipo == Exportacion.Caps)
            {
                foreach (CCap cap in lst)
                {
                    iContAuxColum = 0;
                    sInsertarTable = "";
                    sRegistros = "";
                    // The 23 names here must line up with the 8 descriptive values and the 15
                    // referent values built below.
                    sInsertarTable += "CAP , REGIO_SANITARIA , COMARCA , MUNICIPI , ADRECA , CP , TEL , ACTIU, REFERENT1 , PROFESSIO_R1 , EMAIL_R1 , REFERENT2 , PROFESSIO_R2 , EMAIL_R2 , REFERENT3 , PROFESSIO_R3 , EMAIL_R3 , REFERENT4 , PROFESSIO_R4, EMAIL_R4, REFERENT5 , PROFESSIO_R5, EMAIL_R5";


                    sRegistros += "'" + cap.m_sNombre_Cap.Trim ().Replace("'", "´") + "'";
                    iContAuxColum++;

                    // Region, comarca and municipality are read through nested objects without
                    // null checks.
                    sRegistros += ", '" + cap.m_CRegionSanitaria.m_sNombre_RegionSanitaria.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cap.m_CComarca.m_sNombre_Comarca.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cap.m_CMunicipio.m_sNombre_Municipio.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cap.m_sDireccion_Cap.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cap.m_sCp_Cap.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cap.m_sTelefono_Cap .Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    // The active flag is exported as 'Si' or 'No'. CAP rows are not filtered on
                    // it.
                    if (cap.m_bActivo_Cap) sRegistros += ", 'Si'";
                    else sRegistros += ", 'No'";
                    iContAuxColum++;


                    //buscar profesionales asignados al CAP
                    ArrayList lstRelaciones = getAll_Relaciones(cap.m_nPK_Cap, "cap", "profesional");
                    // CAP referents fill the same five three-column slots as the ABS export, but
                    // with no active filter. The first five professionals that resolve take the
                    // slots, and the padding below brings the block to 15 values.
                    if (lstRelaciones != null)
                    {
                        int numRef = 0;
                        foreach (object obj3 in lstRelaciones)
                        {
                            CRelacion cr = (CRelacion)obj3;

                            int id = -1;
                            // The id comes from the end typed "profesional", or otherwise from
                            // m_nElementoB.
                            if (cr.m_stipoElementoA.Trim() == "profesional") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                            CProfesional csPro =get_Profesional(id,"","");
                            if (csPro != null)
                            {
                                CProfesion csProf =get_Profesion(csPro.m_nFK_Profesion );
                                // This test repeats the non-null check just made, so its else
                                // branch with three empty values is not reached. Only the numRef <
                                // 5 path writes anything.
                                if (csPro != null)
                                {
                                    if (numRef < 5)
                                    {
                                        sRegistros += ",'" + csPro.m_sNombre.Trim().Replace("'", "´") + " " + csPro.m_sApellido_1.Trim().Replace("'", "´") + "'";
                                        iContAuxColum++;

                                        if (csProf != null) sRegistros += ",'" + csProf.m_sNombre_Profesion.Trim().Replace("'", "´") + "'";
                                        else sRegistros += ",''";
                                        iContAuxColum++;

                                        sRegistros += ",'" + csPro.m_sEmail.Trim().Replace("'", "´") + "'";
                                        iContAuxColum++;
                                        numRef++;
                                    }

                                }
                                else
                                {
                                    sRegistros += ",''";
                                    iContAuxColum++;
                                    sRegistros += ",''";
                                    iContAuxColum++;
                                    sRegistros += ",''";
                                    iContAuxColum++;
                                    numRef++;
                                }

                            }



                        }
                        // Padding: 3 × (5 − numRef) empty values. For example, numRef = 3 adds
                        // six, and numRef = 0 adds all fifteen.
                        if (numRef == 0)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                        if (numRef == 1)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                        if (numRef == 2)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                        if (numRef == 3)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                        if (numRef == 4)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                    }
                    else
                    {
                        // A null relation list writes all 15 referent values as empty.
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                    }

                    
                    // One INSERT per CAP with the 23 named columns.
                    string sSql = "Insert into BASEDADES (" + sInsertarTable + " ) Values(" + sRegistros + ")";
                    cmd = new OleDbCommand(sSql, conn);
                    cmd.ExecuteNonQuery();

                    i++;
                }
            }

            if (tipo == Exportacion.Cas)
            {
                // CAS items are cast explicitly. Like the CAP branch, this branch has no null-list
                // guard.
                foreach (object obj in lst)
                {
                    CCas cas = (CCas)obj;
                    iContAuxColum = 0;
                    sInsertarTable = "";
                    sRegistros = "";
                    // The column list puts EMAIL third. The values below follow that order (name,
                    // coordinator, coordinator email, region...), even though the CREATE statement
                    // has a different order.
                    sInsertarTable += "CAS , COORDINADOR , EMAIL , REGIO_SANITARIA , COMARCA , MUNICIPI , ADRECA , CP , TEL, TIPUS_COORDINACIO, REFERENT1 , PROFESSIO_R1 , EMAIL_R1 , REFERENT2 , PROFESSIO_R2 , EMAIL_R2 , REFERENT3 , PROFESSIO_R3 , EMAIL_R3 , REFERENT4 , PROFESSIO_R4, EMAIL_R4, REFERENT5 , PROFESSIO_R5, EMAIL_R5";


                    // The first value starts with a space before the quote. Spaces between SQL
                    // tokens are ignored, so this changes nothing in the stored text.
                    sRegistros += " '" + cas.m_sNombre_Cas.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;
                    
                    sRegistros += ", '" + cas.m_sCoordinador.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cas.m_sMail_Coordinador.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cas.m_CRegionSanitaria.m_sNombre_RegionSanitaria.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cas.m_CComarca.m_sNombre_Comarca.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cas.m_CMunicipio.m_sNombre_Municipio.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cas.m_sDireccion.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cas.m_sCp.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    sRegistros += ", '" + cas.m_sTelf.Trim().Replace("'", "´") + "'";
                    iContAuxColum++;

                    // m_nTipusCoordinacio is matched against fixed codes 0, 2, 4, 6, 7, 9, 11 and
                    // 13, each with its own label text; 0 writes "-". Any other code writes an
                    // empty value. The labels contain apostrophes, and the Replace turns them into
                    // ´ so that they do not end the literal.
                    if (cas.m_nTipusCoordinacio == 0) sRegistros += ", '" + "-".Replace("'", "´") + "'"; 
                    else if (cas.m_nTipusCoordinacio == 2) sRegistros += ", '" + "Sessions clíniques a l'equip de l'ABS".Replace("'", "´") + "'"; 
                    else if (cas.m_nTipusCoordinacio == 4) sRegistros += ", '" + "Reunions amb referent ABS".Replace("'", "´") + "'"; 
                    else if (cas.m_nTipusCoordinacio == 7) sRegistros += ", '" + "Per correu electrònic o telèfon".Replace("'", "´") + "'"; 
                    else if (cas.m_nTipusCoordinacio == 6) sRegistros += ", '" + "Sessions clíniques a l'equip de l'ABS, Reunions amb referent ABS".Replace("'", "´") + "'"; 
                    else if (cas.m_nTipusCoordinacio == 11) sRegistros += ", '" + "Reunions amb referent ABS, Per correu electrònic o telèfon".Replace("'", "´") + "'"; 
                    else if (cas.m_nTipusCoordinacio == 13) sRegistros += ", '" + "Sessions clíniques a l'equip de l'ABS, Reunions amb referent ABS, Per correu electrònic o telèfon".Replace("'", "´") + "'"; 
                    else if (cas.m_nTipusCoordinacio == 9) sRegistros += ", '" + "Sessions clíniques a l'equip de l'ABS, Per correu electrònic o telèfon".Replace("'", "´") + "'"; 
                    else sRegistros += ", ''";
                    
                
                    iContAuxColum++;


                    //buscar profesionales asignados al CAS
                    ArrayList lstRelaciones = getAll_Relaciones(cas.m_nPK_Cas, "cas", "profesional");
                    // CAS referents use the same five-slot scheme and padding as the CAP export,
                    // with no active filter.
                    if (lstRelaciones != null)
                    {
                        int numRef = 0;
                        foreach (object obj3 in lstRelaciones)
                        {
                            CRelacion cr = (CRelacion)obj3;

                            int id = -1;
                            if (cr.m_stipoElementoA.Trim() == "profesional") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                            CProfesional csPro =get_Profesional(id,"","");
                            if (csPro != null)
                            {
                               CProfesion csProf =get_Profesion(csPro.m_nFK_Profesion );
                                if (csPro != null)
                                {
                                    if (numRef < 5)
                                    {
                                        sRegistros += ",'" + csPro.m_sNombre.Trim().Replace("'", "´") + " " + csPro.m_sApellido_1.Trim().Replace("'", "´") + "'";
                                        iContAuxColum++;

                                        if (csProf != null) sRegistros += ",'" + csProf.m_sNombre_Profesion.Trim().Replace("'", "´") + "'";
                                        else sRegistros += ",''";
                                        iContAuxColum++;

                                        sRegistros += ",'" + csPro.m_sEmail.Trim().Replace("'", "´") + "'";
                                        iContAuxColum++;
                                        numRef++;
                                    }

                                }
                                else
                                {
                                    sRegistros += ",''";
                                    iContAuxColum++;
                                    sRegistros += ",''";
                                    iContAuxColum++;
                                    sRegistros += ",''";
                                    iContAuxColum++;
                                    numRef++;
                                }

                            }



                        }
                        // Padding: 3 × (5 − numRef) empty values. For example, one referent leads
                        // to 12 empties, giving 15.
                        if (numRef == 0)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                        if (numRef == 1)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                        if (numRef == 2)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                        if (numRef == 3)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                        if (numRef == 4)
                        {
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;
                            sRegistros += ",''"; iContAuxColum++;

                        }
                    }
                    else
                    {
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;
                        sRegistros += ",''"; iContAuxColum++;

                    }


                    // One INSERT per CAS with the 25 named columns.
                    string sSql = "Insert into BASEDADES (" + sInsertarTable + " ) Values(" + sRegistros + ")";
                    cmd = new OleDbCommand(sSql, conn);
                    cmd.ExecuteNonQuery();

                    i++;
                }
            }
      

            // Courses are exported only for a non-null list, and each element is cast to CCurso.
            if (tipo == Exportacion.Curso)
            {
                if (lst != null)
                {
                    foreach (CCurso cc in lst)
                    {
                        iContAuxColum = 0;
                        sInsertarTable = "";
                        sRegistros = "";
                        // 14 column names; the values below follow them in order.
                        sInsertarTable += "ORGANITZAT_PER, TITOL_ACTIVITAT, DOCENT_1, DOCENT_2, LLOC, DATE_INICI, DATE_FI, DATES_INSCRIPCIONS, ALL_DATES_EVENT, HORARI, CCFCPS, CREDITS, DURADA, NUMERO_ASSISTENTS";


                        // Course text fields have both quotes and commas replaced, so "Lleida,
                        // Girona" is stored as "Lleida  Girona".
                        sRegistros += "'"+cc.m_sOrganitzat_Per.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + cc.m_sNombre.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        // The teacher field is split only when it is not empty, "&nbsp;" or a lone
                        // ";". Those three cases write a single space into both teacher columns.
                        if (cc.m_sDocente.Trim() != "" && cc.m_sDocente.Trim() != "&nbsp;" && cc.m_sDocente.Trim() != ";")
                        {
                            string sNombre1 = "";
                            string sNombre2 = "";
                            try
                            {
                                // Split always returns at least one element, so index 0 does not
                                // throw here. The catch falls back to the trimmed whole field.
                                sNombre1 = cc.m_sDocente.Split(';')[0];
                            }
                            catch (Exception ex)
                            {
                                sNombre1 = cc.m_sDocente.Trim();
                            }
                            try
                            {
                                // Without a ";" the split has one element, so index 1 throws. The
                                // exception is swallowed and the second name stays "". For
                                // example, "Ana" gives "Ana" and "", while "Ana;Joan" gives "Ana"
                                // and "Joan"; text after a second ";" is dropped.
                                sNombre2 = cc.m_sDocente.Split(';')[1];
                            }
                            catch (Exception ex)
                            { 
                                    
                            }

                            
                            // When both names are present, they go to DOCENT_1 and DOCENT_2. When
                            // only the first is present, DOCENT_2 gets a single space.
                            if (sNombre1 != "" && sNombre2 != "")
                            {
                                sRegistros += ",'" + sNombre1.Trim().Replace("'", "´").Replace(",", " ") + "'";
                                iContAuxColum++;
                                sRegistros += ",'" + sNombre2.Trim().Replace("'", "´").Replace(",", " ") + "'";
                                iContAuxColum++;
                            }
                            else if (sNombre1 != "" && sNombre2 == "")
                            {

                                sRegistros += ",'" + sNombre1.Trim().Replace("'", "´").Replace(",", " ") + "'";
                                iContAuxColum++;
                                sRegistros += ",' '";
                                iContAuxColum++;
                            }
                            else
                            {
                                // This branch is reached when the first name is empty. For
                                // example, ";Joan" puts "Joan" in DOCENT_1 and a space in
                                // DOCENT_2. If both names are empty, DOCENT_1 gets an empty
                                // string.
                                sRegistros += ",'" + sNombre2.Trim().Replace("'", "´").Replace(",", " ") + "'";
                                iContAuxColum++;
                                sRegistros += ",' '";
                                iContAuxColum++;
                            }

                        }
                        else
                        {

                            // No usable teacher text: both teacher columns get a single space, not
                            // an empty string.
                            sRegistros += ",' '";
                            iContAuxColum++;
                            sRegistros += ",' '";
                            iContAuxColum++;
                        }




                        sRegistros += ",'" + cc.m_sLugar.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        // Start and end dates are formatted with an explicit dd/MM/yyyy pattern,
                        // not the culture's short date. The text is then passed to the DATETIME
                        // columns as quoted strings.
                        sRegistros += ",'" +  cc.m_dInicio.ToString("dd/MM/yyyy").Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" +  cc.m_dFin.ToString("dd/MM/yyyy").Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        // When enrolment is enabled, the period is written as "start - end" in
                        // dd/MM/yyyy. Otherwise the fixed text 'No inscripcions' is written.
                        if (cc.m_bInscripciones)
                        {
                            sRegistros += ",'" + cc.m_dInicio_Inscripciones.ToString("dd/MM/yyyy").Trim().Replace("'", "´").Replace(",", " ") + " - " + cc.m_dFin_Inscripciones.ToString("dd/MM/yyyy").Trim().Replace("'", "´").Replace(",", " ")+ "'";
                        }
                        else
                        {
                            sRegistros += ",'No inscripcions'";
                        }
                        iContAuxColum++;

                        // All session dates are fetched with the "Asc" argument and joined as
                        // "dd/MM/yyyy; ". A null list leaves the value empty.
                        ArrayList lstFechas = cc.getAll_FechasCurso("Asc");
                        string  sFechas = "";
                        if (lstFechas != null)
                        {
                            foreach (CFecha_Curso cFecha in lstFechas)
                            {
                                string sFecha = cFecha.m_dFecha.ToString("dd/MM/yyyy");
                                // Each date is followed by "; ". With two dates the string ends
                                // "…; …; ", and the Trim below removes only the last space,
                                // leaving a trailing ";".
                                sFechas = sFechas + sFecha + "; ";
                            }
                        }
                        // The joined dates go into ALL_DATES_EVENT, which is VARCHAR(250). At
                        // eleven characters per entry, about 22 dates fit.
                        sRegistros += ",'" + sFechas.Trim().Replace("'", "´").Replace(",", " ")+ "'";  
                        iContAuxColum++;




                        // The schedule goes into the LONGTEXT HORARI column after the same quote
                        // and comma replacement as the other course fields.
                        sRegistros += ",'" + cc.m_sHorario.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + cc.m_sCCFCPS.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + cc.m_sCredits.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + cc.m_sDurada.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        // The attendee count column is filled from getAll_InscritosCount, written
                        // as text.
                        sRegistros += ",'" + cc.getAll_InscritosCount().ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        
                        // One INSERT per course with the 14 named columns.
                        string sSql = "Insert into BASEDADES (" + sInsertarTable + " ) Values(" + sRegistros + ")";
                        cmd = new OleDbCommand(sSql, conn);
                        cmd.ExecuteNonQuery();

                        i++;

                    }
                }
            }

            // Enrolments are exported only for a non-null list. Each element is cast to
            // CInscripcion, and its m_CProfesional must be non-null for the field reads below.
            if (tipo == Exportacion.Inscripcion)
            {
                if (lst != null)
                {
                    foreach (CInscripcion ins in lst)
                    {
                        iContAuxColum = 0;
                        sInsertarTable = "";
                        sRegistros = "";
                        sInsertarTable += "NOM, COGNOM_1, COGNOM_2, NICK, DNI, PROFESSIO, ACCESOS, ULTIMO_ACCESO, TELEF_REF, ABS_CT, EMAIL_PERSONAL, ASSISTENCIA";

                        // Professional fields are trimmed and have both quotes and commas
                        // replaced, like the course fields. Enrolment rows are not filtered on the
                        // professional's active flag.
                        sRegistros += "'" + ins.m_CProfesional.m_sNombre.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + ins.m_CProfesional.m_sApellido_1.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" + ins.m_CProfesional.m_sApellido_2.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" +  ins.m_CProfesional.m_sNick.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        sRegistros += ",'" +  ins.m_CProfesional.m_sDni.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        iContAuxColum++;

                        // A missing profession gives an empty PROFESSIO value, keeping the
                        // 12-column count.
                        CProfesion cProfe = get_Profesion(ins.m_CProfesional.m_nFK_Profesion);
                        if (cProfe != null) sRegistros += ",'" +  cProfe.m_sNombre_Profesion.ToString().Trim().Replace("'", "´").Replace(",", " ") + "'";
                        else sRegistros += ",''";
                        iContAuxColum++;


                        // The access count and last-access date follow the same rules as the
                        // professional export: a count of zero writes '0', and a null access
                        // record writes an empty date.
                        int iAccesos = 0;
                        iAccesos = ins.m_CProfesional.getNum_Accesos();
                        if (iAccesos == 0) { sRegistros += ",'0'"; iContAuxColum++; }
                        else { sRegistros += ",'" + iAccesos.ToString().Trim() + "'"; iContAuxColum++; }


                        // The placeholder CAcceso_Profesional is overwritten at once by
                        // get_Acceso, so only its result decides the value written.
                        CAcceso_Profesional acc = new CAcceso_Profesional();
                        acc = ins.m_CProfesional.get_Acceso();
                        if (acc != null)
                        {
                            sRegistros += ",'" + acc.m_dFecha.ToShortDateString() + "'";
                            iContAuxColum++;
                        }
                        else { sRegistros += ",''"; iContAuxColum++; }

                        // The phone fills TELEF_REF, which is limited to 50 characters.
                        sRegistros += ",'" + ins.m_CProfesional.m_sTelefono.Trim().Replace("'", "´") + "'";
                        iContAuxColum++;

                        //buscar los ABS
                        ArrayList lstRelaciones = getAll_Relaciones(ins.m_CProfesional.m_nPK_Profesional, "profesional", "abs");
                        if (lstRelaciones != null)
                        {
                            int numAbs = 0;
                            bool bEscrito = false;
                            foreach (object obj2 in lstRelaciones)
                            {
                                CRelacion cr = (CRelacion)obj2;
                                // The two relation directions are handled in separate branches
                                // that do the same thing. In this branch ElementoA is
                                // "profesional", so the test just below always picks m_nElementoB
                                // as the ABS id.
                                if (cr.m_stipoElementoA.Trim() == "profesional" && cr.m_stipoElementoB.Trim() == "abs")
                                {

                                    int id = -1;
                                    if (cr.m_stipoElementoA.Trim() == "abs") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                                    CAbs cs =get_Abs(id,"");
                                    if (cs != null)
                                    {
                                        if (numAbs == 0) 
                                        { sRegistros += ",' " + cs.m_sNombreAbs.Replace("'", "´"); bEscrito =true ; }
                                        else  
                                        {sRegistros += "  -  " + cs.m_sNombreAbs.Replace("'", "´"); bEscrito= true ;}
                                        numAbs++;
                                    }
                                }
                                else if (cr.m_stipoElementoA.Trim() == "abs" && cr.m_stipoElementoB.Trim() == "profesional")
                                {
                                    // In this branch ElementoA is "abs", so the id always comes
                                    // from m_nElementoA. Names are joined with "  -  " behind an
                                    // opening ",' ", as in the professional export.
                                    int id = -1;
                                    if (cr.m_stipoElementoA.Trim() == "abs") id = cr.m_nElementoA; else id = cr.m_nElementoB;
                                    CAbs cs = get_Abs(id, "");
                                    if (cs != null)
                                    {
                                        if (numAbs == 0) 
                                        { sRegistros += ",' " + cs.m_sNombreAbs.Replace("'", "´"); bEscrito =true ; }
                                        else 
                                        { sRegistros += "  -  " + cs.m_sNombreAbs.Replace("'", "´"); bEscrito=true ; }
                                        numAbs++;
                                    }
                                }
                            }

                            // The open literal is closed if any ABS name was written; otherwise
                            // ABS_CT gets a separate empty value.
                            if (bEscrito)sRegistros += "'";
                            else sRegistros += ",''";
                        }
                        else { sRegistros += ",''"; }
                        iContAuxColum++;


                        // An empty email writes ''. A null email fails the != "" test and then
                        // throws on Trim, which the outer catch reports.
                        if (ins.m_CProfesional.m_sEmail != "") { sRegistros += ",'" + ins.m_CProfesional.m_sEmail.Trim().Replace("'", "´") + "'"; iContAuxColum++; }
                        else { sRegistros += ",''"; iContAuxColum++; }

                        // Attendance is written in upper case as 'SI' or 'NO', unlike the
                        // 'Si'/'Sí' used elsewhere.
                        if (ins.m_basistencia) sRegistros += ",'SI'";
                        else sRegistros += ",'NO'";
                        iContAuxColum++;

                        // One INSERT per enrolment with the 12 named columns.
                        string sSql = "Insert into BASEDADES (" + sInsertarTable + " ) Values(" + sRegistros + ")";
                        cmd = new OleDbCommand(sSql, conn);
                        cmd.ExecuteNonQuery();

                        i++;
                    }
                }
            }
            // The state is read before Close, so a successful run returns the name of the open
            // state, not "Closed".
            string sEstado  = conn.State.ToString();
            // The connection is closed before compression so that the provider no longer holds the
            // .mdb file open while Comprimir reads it.
            conn.Close();
            // Pairs with the ConnectODBC call made after the Access connection was opened.
            DisConnectODBC();



            //Comprimimos el archivo
            
            string sNomFichCompr = file_name.Replace ("mdb","zip");
            // The zip name replaces "mdb" with "zip" in the generated file name, turning
            // "exportAcces_…_….mdb" into "exportAcces_…_….zip". Only the folder and both names are
            // passed. The uncompressed .mdb is not deleted here.
            Comprimir(sPathTemp, file_name, sNomFichCompr);

            // A normal run returns the connection state captured before closing.
            return sEstado;
        }
        catch (Exception ex)
        {
            // Any failure anywhere above, including in the copy, table creation, a lookup or an
            // INSERT, lands here. The connection is closed if one exists, and the partly filled
            // .mdb copy stays in the temp folder.
            if (conn != null) conn.Close();
            DisConnectODBC();
            // The exception message is returned instead of thrown, so callers must inspect the
            // text to detect failure.
            return ex.Message ; 
        }
    }


    #endregion
}
