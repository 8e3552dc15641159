/*
 * Checks course enrolment three ways: through CCurso, through CInterface once its m_nPK_Curso is
 * set, and from a CProfesional's own courses. The constructor adds three professionals with
 * distinct names, nicks and emails. It links the first and third to two different ABS and leaves
 * the second without one, which the ABS filters rely on. The tests enrol, toggle attendance, list
 * and count with the many filter arguments, then delete, reducing lists to keys with ProfIds and
 * Ids to compare order and membership.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// Enrolments and attendance.
public class InscripcionTests : DbTest
{
    public InscripcionTests()
    {
        Exec("INSERT INTO Profesional (Nombre, Apellido_1, Apellido_2, Nick, Email, FK_Rol, Activo) VALUES ('Anna', 'Puig', 'Roca', 'anna', 'anna@cap.cat', 2, 1);" +
             "INSERT INTO Profesional (Nombre, Apellido_1, Apellido_2, Nick, Email, FK_Rol, Activo) VALUES ('Pere', 'Bosch', 'Vila', 'pbv', 'pere@abs.cat', 1, 1);" +
             "INSERT INTO Profesional (Nombre, Apellido_1, Apellido_2, Nick, Email, FK_Rol, Activo) VALUES ('Laia', 'Serra', 'Mas', 'laia', 'laia@cap.cat', 3, 1);" +
             "INSERT INTO Abs (NombreAbs) VALUES ('Girona 1'); INSERT INTO Abs (NombreAbs) VALUES ('Salt');" +
             "INSERT INTO Profesional_Abs (FK_Profesional, FK_Abs) VALUES (1, 1); INSERT INTO Profesional_Abs (FK_Profesional, FK_Abs) VALUES (3, 2);");
    }

    private static List<int> ProfIds(ArrayList list)
    {
        return Ids<CProfesional>(list, p => p.m_nPK_Profesional);
    }

    [Fact]
    public void Inscripcion_EnrolAttendListAndDelete()
    {
        CInterface iface = new CInterface();
        CCurso curso = iface.get_Curso(iface.add_Curso("Prevenció"), "");
        // The bool overload returns true on the first enrolment and false when the professional is
        // already enrolled.
        InDayFirstCulture(() => Assert.True(curso.add_Inscripcion(1)));
        AssertToday("SELECT Fecha FROM Inscripcion WHERE FK_Profesional=1");
        Assert.False(curso.add_Inscripcion(1));
        int nInscripcion = 0;
        // The overload taking true returns the new enrolment key, and -1 for a repeat.
        InDayFirstCulture(() => nInscripcion = curso.add_Inscripcion(3, true));
        Assert.True(nInscripcion > 0);
        AssertToday("SELECT Fecha FROM Inscripcion WHERE PK_Inscripcion=" + nInscripcion);
        Assert.Equal(-1, curso.add_Inscripcion(3, true));
        Assert.True(curso.exist_Inscrito(3));
        Assert.False(curso.exist_Inscrito(2));

        // Sorted first, so only membership is compared here.
        Assert.Equal(new[] { 1, 3 }, curso.getAll_Inscritos().Cast<CInscripcion>().Select(i => i.m_CProfesional.m_nPK_Profesional).OrderBy(n => n));
        // With -1 for the other two arguments, the enrolment is looked up by its own key.
        CInscripcion inscripcion = iface.get_Inscripcion(nInscripcion, -1, -1);
        Assert.Equal(3, inscripcion.m_nFK_Profesional);
        Assert.True(inscripcion.m_basistencia);
        Assert.Equal(DateTime.Now.Date, inscripcion.m_dtFecha.Date);
        Assert.Equal(nInscripcion, curso.get_Inscripcion(3).m_nPK_Inscripcion);
        Assert.Equal(nInscripcion, iface.get_Inscripcion(3, curso.m_nPK_Curso).m_nPK_Inscripcion);
        Assert.Null(iface.get_Inscripcion(2, curso.m_nPK_Curso));

        Assert.True(curso.baja_Asistencia(3));
        Assert.False(curso.get_estadoAsistencia(3).m_basistencia);
        Assert.True(curso.alta_Asistencia(3));
        Assert.True(curso.get_estadoAsistencia(3).m_basistencia);
        // Attendance can also be changed on a loaded CInscripcion and written with saveAsistencia,
        // which the course then reports.
        inscripcion.m_basistencia = false;
        Assert.True(inscripcion.saveAsistencia());
        Assert.False(curso.get_estadoAsistencia(3).m_basistencia);
        // Null for a professional who isn't enrolled.
        Assert.Null(curso.get_estadoAsistencia(2));

        CProfesional laia = iface.get_Profesional(3, "", "");
        Assert.Equal(new List<int> { curso.m_nPK_Curso }, Ids<CCurso>(laia.getAll_myCursos(""), c => c.m_nPK_Curso));
        // The text filter 'prev' matches the title despite its capital letter, while 'tabac'
        // matches nothing and gives null.
        Assert.Equal("Prevenció", ((CCurso)laia.getAll_myCursos("prev")[0]).m_sNombre);
        Assert.Null(laia.getAll_myCursos("tabac"));
        Assert.Equal(nInscripcion, laia.get_myInscripcion(curso.m_nPK_Curso).m_nPK_Inscripcion);

        // delete_Inscrito removes one enrolment and deleteAll_Inscritos removes the rest, after
        // which the list is null.
        Assert.True(curso.delete_Inscrito(3));
        Assert.False(curso.exist_Inscrito(3));
        Assert.True(curso.deleteAll_Inscritos());
        Assert.Null(curso.getAll_Inscritos());
    }

    [Fact]
    public void CInterfaceEnrolment_OnItsOwnCourse()
    {
        CInterface iface = new CInterface();
        // Setting m_nPK_Curso makes the CInterface enrolment calls act on that course.
        iface.m_nPK_Curso = iface.add_Curso("Curs");
        InDayFirstCulture(() => Assert.True(iface.add_Inscripcion(1)));
        Assert.False(iface.add_Inscripcion(1));
        int nInscripcion = 0;
        InDayFirstCulture(() => nInscripcion = iface.add_Inscripcion(2, true));
        Assert.True(nInscripcion > 0);
        AssertToday("SELECT Fecha FROM Inscripcion WHERE FK_Profesional=1");
        AssertToday("SELECT Fecha FROM Inscripcion WHERE PK_Inscripcion=" + nInscripcion);
        Assert.True(iface.exist_Inscrito(2));
        Assert.Equal(2, iface.getAll_Inscritos().Count);

        Assert.True(iface.baja_Asistencia(2));
        Assert.False(iface.get_estadoAsistencia(2).m_basistencia);
        Assert.Equal(2, iface.getAll_InscritosCount(false, false, "", "", "", "", "", "", false, ""));
        // The first flag set to true keeps enrolments marked absent; the second professional was
        // just marked so, giving 1 of 2.
        Assert.Equal(1, iface.getAll_InscritosCount(true, false, "", "", "", "", "", "", false, ""));
        Assert.True(iface.alta_Asistencia(2));
        Assert.Equal(1, iface.getAll_InscritosCount());
        // The second flag keeps attendees, and the text 'pere' matches only professional 2.
        Assert.Single(iface.getAll_Inscritos(false, true, "", "pere"));

        Assert.True(iface.delete_Inscrito(2));
        Assert.False(iface.exist_Inscrito(2));
        Assert.True(iface.deleteAll_Inscritos());
        Assert.Null(iface.getAll_Inscritos());
    }

    [Fact]
    public void GetAllInscritos_ByNameNickMailAbsAttendanceAndGuests()
    {
        CInterface iface = new CInterface();
        CCurso curso = iface.get_Curso(iface.add_Curso("Curs"), "");
        int nCurso = curso.m_nPK_Curso;
        curso.add_Inscripcion(1);
        curso.add_Inscripcion(2);
        curso.add_Inscripcion(3);
        curso.baja_Asistencia(3);

        // Arguments run page size, page, course, absent-only flag, attending-only flag, then the
        // text filters. Page 1 of size 10 holds all three in the order 2, 1, 3 rather than by key,
        // and page 2 of size 2 holds only the third.
        Assert.Equal(new List<int> { 2, 1, 3 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, false, false, "", "", "", "", "", "", false, "")));
        Assert.Equal(new List<int> { 3 }, ProfIds(iface.getAll_Inscritos(2, 2, nCurso, false, false, "", "", "", "", "", "", false, "")));
        // The last flag leaves out professional 2, the only one without an ABS link.
        Assert.Equal(new List<int> { 1, 3 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, false, false, "", "", "", "", "", "", true, "")));
        Assert.Equal(new List<int> { 3 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, true, false, "", "", "", "", "", "", false, "")));
        Assert.Equal(new List<int> { 2, 1 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, false, true, "", "", "", "", "", "", false, "")));
        Assert.Equal(new List<int> { 1 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, false, false, "", "ann", "", "", "", "", false, "")));
        Assert.Equal(new List<int> { 2 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, false, false, "", "", "", "", "", "", false, "pbv")));
        // Given both surname texts, each matching a different professional, both professionals are
        // returned.
        Assert.Equal(new List<int> { 2, 3 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, false, false, "", "", "bosch", "mas", "", "", false, "")));
        Assert.Equal(new List<int> { 1, 3 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, false, false, "", "", "", "", "cap.cat", "", false, "")));
        Assert.Equal(new List<int> { 2 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, false, false, "", "", "", "", "", "abs.cat", false, "")));
        // The first text filter matches ABS names: only professional 3 belongs to Salt.
        Assert.Equal(new List<int> { 3 }, ProfIds(iface.getAll_Inscritos(10, 1, nCurso, false, false, "salt", "", "", "", "", "", false, "")));

        Assert.Equal(3, iface.getAll_InscritosCount(nCurso, false, false, "", "", "", "", "", "", false, ""));
        Assert.Equal(2, iface.getAll_InscritosCount(nCurso, false, false, "", "", "", "", "", "", true, ""));
        Assert.Equal(1, iface.getAll_InscritosCount(nCurso, false, false, "girona", "", "", "", "", "", false, ""));
        Assert.Equal(1, iface.getAll_InscritosCount(nCurso, false, false, "", "", "", "", "anna@", "", false, ""));
        // Course -1 counts across every course.
        Assert.Equal(2, iface.getAll_InscritosCount(-1, false, false, "", "", "", "", "cap.cat", "", false, ""));
        Assert.Equal(1, iface.getAll_InscritosCount(-1, true, false, "", "", "", "", "", "", false, ""));
        Assert.Equal(1, curso.getAll_InscritosCount(true, false, "", "", "", "", "", "", false, ""));

        Func<ArrayList, List<int>> inscritos = list => Ids<CInscripcion>(list, i => i.m_nFK_Profesional);
        Assert.Equal(new List<int> { 3 }, inscritos(curso.getAll_Inscritos(true, false, "", "")));
        Assert.Equal(new List<int> { 1 }, inscritos(curso.getAll_Inscritos(false, false, "girona", "")));
        Assert.Equal(new List<int> { 2 }, inscritos(iface.getAll_Inscritos(nCurso, false, false, "", "pere@")));
        // A semicolon-separated list of professional keys selects those enrolments; an empty list
        // gives null.
        Assert.Equal(new List<int> { 2, 3 }, inscritos(iface.getAll_Inscritos(nCurso, "2;3;")));
        Assert.Null(iface.getAll_Inscritos(nCurso, ""));
    }
}
