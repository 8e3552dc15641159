/*
 * Tests courses: CCurso records are added, saved and read back, and so are their dated sessions
 * and items. The course listings are checked with filters, paging and date ranges. The same course
 * operations are then called on CInterface itself, whose own m_nPK_Curso chooses the row.
 * add_Curso takes only a name, so AddCurso reads the course back and saves the flags and dates
 * that the listings filter on. CursoIds turns a listing into its keys in order.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// Courses, their dates and items, through CCurso and through CInterface's own course methods.
public class CursoTests : DbTest
{
    private static List<int> CursoIds(ArrayList list)
    {
        return Ids<CCurso>(list, c => c.m_nPK_Curso);
    }

    private static int AddCurso(CInterface iface, string sNombre, bool bActivo, bool bRelevante, DateTime dInicio, DateTime dFin)
    {
        int nCurso = iface.add_Curso(sNombre);
        CCurso curso = iface.get_Curso(nCurso, "");
        curso.m_bActivo = bActivo;
        curso.m_bActividad_Relevante = bRelevante;
        curso.m_dInicio = dInicio;
        curso.m_dFin = dFin;
        curso.Save();
        return nCurso;
    }

    [Fact]
    public void Curso_AddSaveGetDatesItemsAndBaja()
    {
        CInterface iface = new CInterface();
        int nCurso = iface.add_Curso("Prevenció");
        Assert.True(nCurso > 0);
        // A null name gives -1, and the connection must not be left open afterwards.
        Assert.Equal(-1, iface.add_Curso(null));
        Assert.False(LeftOpen(iface));
        CCurso curso = iface.get_Curso(nCurso, "");
        // The straight apostrophe here reads back below as ´, so Save replaces it in stored text.
        curso.m_sContenido = "Consum d'alcohol";
        curso.m_sLugar = "Girona";
        curso.m_sCredits = "2";
        curso.m_nPlazas = 30;
        curso.m_bActivo = true;
        curso.m_bInscripciones = true;
        curso.m_dInicio_Inscripciones = new DateTime(2026, 1, 10);
        curso.m_dInicio = new DateTime(2026, 2, 1);
        curso.m_dFin = new DateTime(2026, 2, 28);
        Assert.True(curso.Save());

        curso = iface.get_Curso(-1, "Prevenció");
        Assert.Equal(nCurso, curso.m_nPK_Curso);
        Assert.Equal("Consum d´alcohol", curso.m_sContenido);
        Assert.Equal("Girona", curso.m_sLugar);
        Assert.Equal("2", curso.m_sCredits);
        Assert.Equal(30, curso.m_nPlazas);
        Assert.True(curso.m_bActivo && curso.m_bInscripciones);
        Assert.Equal(new DateTime(2026, 1, 10), curso.m_dInicio_Inscripciones);
        Assert.Equal(new DateTime(2026, 2, 28), curso.m_dFin);
        // A name containing a quote still finds the course: 'l'prevenc' matches 'Prevenció'. An
        // empty name finds nothing.
        Assert.Equal(nCurso, iface.get_Curso(-1, "l'prevenc").m_nPK_Curso);
        Assert.Null(iface.get_Curso(-1, ""));
        // The count needs both texts to match: 'prev' in the name and 'alcohol' in the content.
        Assert.Equal(1, iface.getAll_CursosCount("prev", "alcohol"));
        Assert.Equal(0, iface.getAll_CursosCount("", "tabac"));
        // An unknown key such as 99 in the id list is skipped, and the known course is still
        // returned.
        Assert.Equal(new List<int> { nCurso }, CursoIds(iface.getAll_Cursos(nCurso + ";99")));

        // NewDate refuses a date the course already has and returns false the second time.
        Assert.True(curso.NewDate(new DateTime(2026, 2, 15)));
        Assert.True(curso.NewDate(new DateTime(2026, 2, 1)));
        Assert.False(curso.NewDate(new DateTime(2026, 2, 1)));
        Assert.True(curso.exist_FechaCurso(new DateTime(2026, 2, 15)));
        Assert.False(curso.exist_FechaCurso(new DateTime(2026, 2, 16)));
        // The argument sets the sort direction, so "Asc" gives 1 February and then 15 February.
        ArrayList fechas = curso.getAll_FechasCurso("Asc");
        Assert.Equal(new[] { new DateTime(2026, 2, 1), new DateTime(2026, 2, 15) }, fechas.Cast<CFecha_Curso>().Select(f => f.m_dFecha));
        Assert.Equal(new DateTime(2026, 2, 15), ((CFecha_Curso)curso.getAll_FechasCurso("Desc")[0]).m_dFecha);
        // delete_Date takes the date row's key, not the date itself.
        Assert.True(curso.delete_Date(((CFecha_Curso)fechas[0]).m_nPK_Fecha_Curso));
        Assert.Single(curso.getAll_FechasCurso("Asc"));

        CItem item = new CItem();
        item.m_sNombre = "Programa";
        item.m_nFK_Curso = nCurso;
        item.m_bDocumento = true;
        int nItem = iface.add_Item(item);
        Assert.Equal(new List<int> { nItem }, Ids<CItem>(curso.getAll_Items(true, true), i => i.m_nPK_Item));
        // get_ItemPrincipal is null until an item is flagged Principal in the table.
        Assert.Null(curso.get_ItemPrincipal());
        Exec("UPDATE Item SET Principal=1 WHERE PK_Item=" + nItem);
        Assert.Equal(nItem, curso.get_ItemPrincipal().m_nPK_Item);

        // After baja_Curso, the course is no longer found by its key.
        Assert.True(iface.baja_Curso(nCurso));
        Assert.Null(iface.get_Curso(nCurso, ""));
    }

    [Fact]
    public void GetAllCursos_ByActiveRelevantAndTrainingFlags()
    {
        CInterface iface = new CInterface();
        int nA = AddCurso(iface, "A", true, true, new DateTime(2026, 3, 1), new DateTime(2026, 3, 2));
        int nB = AddCurso(iface, "B", true, false, new DateTime(2026, 1, 1), new DateTime(2026, 1, 2));
        int nC = AddCurso(iface, "C", false, false, new DateTime(2026, 2, 1), new DateTime(2026, 2, 2));

        // Courses are listed by start date: B in January, C in February, A in March. The first two
        // flags pick active and inactive courses, the third relevant ones and the fourth the rest,
        // so setting all four, or none, applies no filter.
        Assert.Equal(new List<int> { nB, nC, nA }, CursoIds(iface.getAll_Cursos(true, true, true, true)));
        Assert.Equal(new List<int> { nB, nC, nA }, CursoIds(iface.getAll_Cursos(false, false, false, false)));
        Assert.Equal(new List<int> { nB, nA }, CursoIds(iface.getAll_Cursos(true, false, false, false)));
        Assert.Equal(new List<int> { nC }, CursoIds(iface.getAll_Cursos(false, true, false, false)));
        Assert.Equal(new List<int> { nA }, CursoIds(iface.getAll_Cursos(false, false, true, false)));
        Assert.Equal(new List<int> { nB }, CursoIds(iface.getAll_Cursos(true, false, false, true)));
    }

    [Fact]
    public void GetAllCursos_PagedByTheirDates()
    {
        CInterface iface = new CInterface();
        int nA = iface.add_Curso("Alcohol");
        int nB = iface.add_Curso("Tabac");
        int nC = iface.add_Curso("Alcohol i joves");
        iface.get_Curso(nA, "").NewDate(new DateTime(2026, 1, 1));
        iface.get_Curso(nB, "").NewDate(new DateTime(2026, 3, 1));
        iface.get_Curso(nC, "").NewDate(new DateTime(2026, 2, 1));

        // The arguments are page size and 1-based page number, and courses are ordered by their
        // latest date, newest first. Page 1 holds B (March) and C (February), page 2 holds A
        // (January), and page 3 is null.
        Assert.Equal(new List<int> { nB, nC }, CursoIds(iface.getAll_Cursos("", "", 2, 1)));
        Assert.Equal(new List<int> { nA }, CursoIds(iface.getAll_Cursos("", "", 2, 2)));
        Assert.Null(iface.getAll_Cursos("", "", 2, 3));
        // The name filter ignores case and matches anywhere in the name, still newest first.
        Assert.Equal(new List<int> { nC, nA }, CursoIds(iface.getAll_Cursos("alcohol", "", 10, 1)));
    }

    [Fact]
    public void GetAllCursosPublica_ByStartDateEndDateAndBoth()
    {
        CInterface iface = new CInterface();
        int nJan = AddCurso(iface, "Gener", true, false, new DateTime(2026, 1, 10), new DateTime(2026, 1, 20));
        int nMar = AddCurso(iface, "Març", true, false, new DateTime(2026, 3, 10), new DateTime(2026, 3, 20));
        int nMay = AddCurso(iface, "Maig", true, true, new DateTime(2026, 5, 10), new DateTime(2026, 5, 20));
        AddCurso(iface, "Inactiu", false, false, new DateTime(2026, 3, 1), new DateTime(2026, 3, 2));
        // The dates are passed as short-date text in the current culture. SqlServerDialect
        // rewrites such text into ISO dates before the query runs.
        string feb = new DateTime(2026, 2, 1).ToShortDateString();
        string apr = new DateTime(2026, 4, 1).ToShortDateString();

        // With true, only active courses are kept. A start bound of February keeps May and March,
        // newest first, and leaves out the inactive March course.
        Assert.Equal(new List<int> { nMay, nMar }, CursoIds(iface.getAll_CursosPublica(true, feb, "")));
        // An end bound of April keeps the courses ending by then, which are March and January.
        Assert.Equal(new List<int> { nMar, nJan }, CursoIds(iface.getAll_CursosPublica(true, "", apr)));
        Assert.Equal(new List<int> { nMar }, CursoIds(iface.getAll_CursosPublica(true, feb, apr)));
        Assert.Equal(4, iface.getAll_CursosPublica(false, "", "").Count);

        // In the four-argument form, the second flag picks relevant courses or the rest. With
        // false, May drops out, so from February only March remains.
        Assert.Equal(new List<int> { nMar, nJan }, CursoIds(iface.getAll_CursosPublica(true, false, "", apr)));
        Assert.Equal(new List<int> { nMar }, CursoIds(iface.getAll_CursosPublica(true, false, feb, "")));
        Assert.Equal(new List<int> { nMay }, CursoIds(iface.getAll_CursosPublica(true, true, feb, "")));
        // No relevant course ends by April, so the result is null.
        Assert.Null(iface.getAll_CursosPublica(true, true, "", apr));
    }

    [Fact]
    public void GetAllCursosXFecha_ListsTheCourseDatesOfThatDay()
    {
        CInterface iface = new CInterface();
        CCurso a = iface.get_Curso(iface.add_Curso("A"), "");
        CCurso b = iface.get_Curso(iface.add_Curso("B"), "");
        a.NewDate(new DateTime(2026, 4, 7));
        b.NewDate(new DateTime(2026, 4, 7));
        b.NewDate(new DateTime(2026, 4, 8));

        // Every course date on that day is listed, one per course. The order is not relied on, so
        // the keys are sorted before comparing.
        ArrayList fechas = iface.getAll_CursosXFecha(new DateTime(2026, 4, 7).ToShortDateString());
        Assert.Equal(new[] { a.m_nPK_Curso, b.m_nPK_Curso }, fechas.Cast<CFecha_Curso>().Select(f => f.m_nFK_Curso).OrderBy(n => n));
        Assert.Null(iface.getAll_CursosXFecha(new DateTime(2026, 4, 9).ToShortDateString()));
    }

    [Fact]
    public void CInterfaceCourseMethods_SaveDatesAndItemsOfItsOwnCourse()
    {
        CInterface iface = new CInterface();
        int nCurso = iface.add_Curso("Curs");
        // m_nPK_Curso chooses the row that CInterface's own Save, date and item methods act on.
        iface.m_nPK_Curso = nCurso;
        iface.m_sNombre = "Curs de tardor";
        iface.m_sDocente = "Dra. Vila";
        iface.m_nPlazas = 12;
        iface.m_bActividad_Relevante = true;
        iface.m_bInscripciones = true;
        iface.m_dFin_Inscripciones = new DateTime(2026, 9, 30);
        iface.m_dInicio = new DateTime(2026, 10, 1);
        Assert.True(iface.Save());
        CCurso curso = iface.get_Curso(nCurso, "");
        Assert.Equal("Curs de tardor", curso.m_sNombre);
        Assert.Equal("Dra. Vila", curso.m_sDocente);
        Assert.Equal(12, curso.m_nPlazas);
        Assert.True(curso.m_bActividad_Relevante && curso.m_bInscripciones);
        Assert.Equal(new DateTime(2026, 9, 30), curso.m_dFin_Inscripciones);
        Assert.Equal(new DateTime(2026, 10, 1), curso.m_dInicio);

        // A date the course already has is refused here too.
        Assert.True(iface.NewDate(new DateTime(2026, 10, 2)));
        Assert.False(iface.NewDate(new DateTime(2026, 10, 2)));
        Assert.True(iface.exist_FechaCurso(new DateTime(2026, 10, 2)));
        CFecha_Curso fecha = (CFecha_Curso)iface.getAll_FechasCurso("Asc")[0];
        Assert.Equal(new DateTime(2026, 10, 2), fecha.m_dFecha);
        Assert.True(iface.delete_Date(fecha.m_nPK_Fecha_Curso));
        Assert.False(iface.exist_FechaCurso(new DateTime(2026, 10, 2)));

        CItem item = new CItem();
        item.m_sNombre = "Programa";
        item.m_nFK_Curso = nCurso;
        item.m_bEnlace = true;
        item.m_bPermiso = true;
        int nItem = iface.add_Item(item);
        // The link item comes back when the flags are false and true, and not when they are true
        // and false.
        Assert.Equal(new List<int> { nItem }, Ids<CItem>(iface.getAll_Items(false, true), i => i.m_nPK_Item));
        Assert.Null(iface.getAll_Items(true, false));
        // get_ItemPrincipal finds the item once Principal is set in the table.
        Exec("UPDATE Item SET Principal=1 WHERE PK_Item=" + nItem);
        Assert.Equal(nItem, iface.get_ItemPrincipal().m_nPK_Item);
    }
}
