-- BeveuMenys database schema (SQL Server T-SQL). No rows: the reference tables are filled by the site's
-- administrators, and tests insert what they use.

CREATE TABLE Abs (
    PK_Abs int IDENTITY(1,1) PRIMARY KEY,
    FK_Sap int, FK_Ambito int, FK_RegionSanitaria int, FK_Comarca int, FK_Municipio int,
    Fk_Proveidor int, FK_PrefsCoord int,
    Asignados2010 int, Atendidos2010 int, Medicos nvarchar(50), Enfermeria nvarchar(50),
    NombreAbs nvarchar(255), RegionSanitaria nvarchar(255), Comarca nvarchar(255), Municipio nvarchar(255),
    TipoAbs nvarchar(50), SalutBarris bit DEFAULT 0,
    Adjunto nvarchar(255), Adjunto_mail nvarchar(255), Director nvarchar(255), Director_mail nvarchar(255),
    Observaciones_formacion ntext, Observaciones_acreditacion ntext, EntidadGestora nvarchar(255),
    Direccion nvarchar(255), Cp nvarchar(10), Telefono nvarchar(50), Email nvarchar(255), nombreCap nvarchar(255),
    UltimoContacto datetime, TipoContacto nvarchar(50), FormacionRealizada bit DEFAULT 0,
    EstadoFormacion nvarchar(255), ObservacionFormacion ntext, Formato nvarchar(255),
    Any_sessions int, CasCoordinacio int, Data1 datetime, Data2 datetime, Data3 datetime, Data4 datetime,
    nombre_R1 nvarchar(255), apellidos_R1 nvarchar(255), dni_R1 nvarchar(20), pre2009_R1 bit DEFAULT 0,
    telefono_R1 nvarchar(50), mail_R1 nvarchar(255), profesion_R1 nvarchar(255), sexo_R1 nvarchar(10),
    activo_R1 nvarchar(10), observaciones_R1 ntext,
    nombre_R2 nvarchar(255), apellidos_R2 nvarchar(255), dni_R2 nvarchar(20), pre2009_R2 bit DEFAULT 0,
    telefono_R2 nvarchar(50), mail_R2 nvarchar(255), sexo_R2 nvarchar(10), profesion_R2 nvarchar(255),
    activo_R2 nvarchar(10), observaciones_R2 ntext,
    nombre_R3 nvarchar(255), apellidos_R3 nvarchar(255), dni_R3 nvarchar(20), pre2009_R3 bit DEFAULT 0,
    telefono_R3 nvarchar(50), mail_R3 nvarchar(255), profesion_R3 nvarchar(255), sexo_R3 nvarchar(10),
    observaciones_R3 ntext,
    listaProf ntext, listaCaps ntext, listaCas ntext
);

CREATE TABLE Acceso_Profesional (
    PK_Acceso_Profesional int IDENTITY(1,1) PRIMARY KEY,
    FK_Profesional int, Fecha datetime, Ip nvarchar(50), Navegador nvarchar(255), Resolucion nvarchar(50)
);

CREATE TABLE Album (
    PK_Album int IDENTITY(1,1) PRIMARY KEY,
    NombreAlbum nvarchar(255), DescripcionAlbum ntext, FechaAlbum datetime, TotalFotos int, Destacado bit DEFAULT 0
);

CREATE TABLE Ambito (
    PK_Ambito int IDENTITY(1,1) PRIMARY KEY,
    Nombre_Ambito nvarchar(255)
);

CREATE TABLE Cap (
    PK_Cap int IDENTITY(1,1) PRIMARY KEY,
    Alta_Cap datetime, FK_Comarca int, FK_Municipio int, FK_RegionSanitaria int,
    Nombre_Cap nvarchar(255), Direccion_Cap nvarchar(255), Cp_Cap nvarchar(10), Telefono_Cap nvarchar(50),
    Activo_Cap bit DEFAULT 0, Observaciones_Cap ntext, EntidadGestora_Cap nvarchar(255)
);

CREATE TABLE Cas (
    PK_Cas int IDENTITY(1,1) PRIMARY KEY,
    Fecha datetime, Nombre_Cas nvarchar(255), Direccion nvarchar(255), Cp nvarchar(10),
    FK_Comarca int, FK_Municipio int, FK_RegionSanitaria int, Telf nvarchar(50),
    R1 nvarchar(255), Mail_R1 nvarchar(255), R2 nvarchar(255), Mail_R2 nvarchar(255), Activo bit DEFAULT 0,
    Coordinador nvarchar(255), Mail_Coordinador nvarchar(255), Observaciones ntext,
    SelectedCoordinacio int, NumAbsContacte int, TipusCoordinacio int, ObservacionsAP ntext
);

CREATE TABLE Comarca (
    PK_Comarca int IDENTITY(1,1) PRIMARY KEY,
    Nombre_Comarca nvarchar(255)
);

CREATE TABLE ComentarioForo (
    PK_ComentarioForo int IDENTITY(1,1) PRIMARY KEY,
    FK_Profesional int, FK_Tema int, PadreId int, FechaComentario datetime,
    TitularComentario nvarchar(255), Comentario ntext, FechaUltimoComentario datetime,
    NumComentarios int, Activo bit DEFAULT 0
);

CREATE TABLE Curso (
    PK_Curso int IDENTITY(1,1) PRIMARY KEY,
    Nombre nvarchar(255), Contenido ntext, Horario ntext, Notas ntext, Lugar nvarchar(255), Docente nvarchar(255),
    Organitzat_Per nvarchar(255), CCFCPS nvarchar(255), Credits nvarchar(50), Durada nvarchar(50),
    Inicio datetime, Fin datetime, Inicio_Inscripciones datetime, Fin_Inscripciones datetime,
    ParaTodos bit DEFAULT 0, Activo bit DEFAULT 0, Actividad_Relevante bit DEFAULT 0, Inscripciones bit DEFAULT 0,
    Plazas int, Estado int
);

CREATE TABLE Farmaco_VisitaTratamiento (
    PK_Farmaco_VisitaTratamiento int IDENTITY(1,1) PRIMARY KEY,
    FK_Visita_Tratamiento int, FK_Producto int, Cantidad int
);

CREATE TABLE Fecha_Curso (
    PK_Fecha_Curso int IDENTITY(1,1) PRIMARY KEY,
    FK_Curso int, Fecha datetime
);

CREATE TABLE Inscripcion (
    PK_Inscripcion int IDENTITY(1,1) PRIMARY KEY,
    FK_Profesional int, FK_Curso int, Asistencia bit DEFAULT 0, Fecha datetime
);

CREATE TABLE Item (
    PK_Item int IDENTITY(1,1) PRIMARY KEY,
    FK_Curso int, FK_Noticia int, FK_Album int, Nombre nvarchar(255),
    Foto bit DEFAULT 0, Publicacion bit DEFAULT 0, Enlace bit DEFAULT 0, Documento bit DEFAULT 0,
    Url nvarchar(1000), Descripcion ntext, Alta datetime, Fecha datetime, Posicion int,
    Video bit DEFAULT 0, Destacat bit DEFAULT 0, Permiso bit DEFAULT 0, Principal bit DEFAULT 0
);

CREATE TABLE LineaPedido (
    PK_LineaPedido int IDENTITY(1,1) PRIMARY KEY,
    FK_Pedido int, FK_Producto int, Cantidad int, Entregado bit DEFAULT 0
);

CREATE TABLE Municipio (
    PK_Municipio int IDENTITY(1,1) PRIMARY KEY,
    Nombre_Municipio nvarchar(255)
);

CREATE TABLE NewsletterUsr (
    PK_NewsletterUsr int IDENTITY(1,1) PRIMARY KEY,
    Nombre nvarchar(255), Nif nvarchar(20), Telefon nvarchar(50), Email nvarchar(255),
    Alta datetime, Nacido datetime, Hombre bit DEFAULT 0, ProfesionalSanitario bit DEFAULT 0
);

CREATE TABLE Noticia (
    PK_Noticia int IDENTITY(1,1) PRIMARY KEY,
    FK_Tema int, Posicion int, Titular nvarchar(255), Descripcion ntext, Resumen ntext,
    NombreFuente nvarchar(255), LinkFuente nvarchar(1000), Privada bit DEFAULT 0, Publica bit DEFAULT 0,
    TablonAnuncios bit DEFAULT 0, TAGS ntext, FechaAlta datetime, FechaNoticia datetime
);

CREATE TABLE Pedido (
    PK_Pedido int IDENTITY(1,1) PRIMARY KEY,
    FK_Profesional int, Fecha datetime, Estado int, Referencia nvarchar(50), Tipo_Pedido int
);

CREATE TABLE PrefsCoordCas (
    PK_PrefsCoord int IDENTITY(1,1) PRIMARY KEY,
    DarrerContacte int, NumeroHores int, MostrarCas int, TipusCoordinacioCas int, Observacions ntext
);

CREATE TABLE Producto (
    PK_Producto int IDENTITY(1,1) PRIMARY KEY,
    FK_TipoProducto int, Posicion int, Nombre nvarchar(255), Descripcion ntext, Codi nvarchar(50), Baja bit DEFAULT 0
);

CREATE TABLE Profesion (
    PK_Profesion int IDENTITY(1,1) PRIMARY KEY,
    Nombre_Profesion nvarchar(255)
);

CREATE TABLE Profesional (
    PK_Profesional int IDENTITY(1,1) PRIMARY KEY,
    Alta_Profesional datetime, FK_Rol int, FechaNacimiento datetime, FechaAp datetime, FK_Profesion int,
    Nombre nvarchar(255), Apellido_1 nvarchar(255), Apellido_2 nvarchar(255), Pw nvarchar(255), Dni nvarchar(20),
    Usuario nvarchar(255), Nick nvarchar(255), Email nvarchar(255), Telefono nvarchar(50), Foto nvarchar(255),
    Sexo nvarchar(10), Observacions ntext, Activo bit DEFAULT 0, Externo bit DEFAULT 0, Antiguo bit DEFAULT 0,
    TipoCas bit DEFAULT 0, Sugerencias ntext, listaAbs nvarchar(4000), listaCaps nvarchar(4000), listaCas nvarchar(4000), AbsCaps int,
    Encuesta_Realizada bit DEFAULT 0, Baja bit DEFAULT 0
);

CREATE TABLE Profesional_Abs (
    FK_Profesional int, FK_Abs int
);

CREATE TABLE Profesional_Cap (
    FK_Profesional int, FK_Cap int
);

CREATE TABLE Profesional_Cas (
    FK_Profesional int, FK_Cas int
);

CREATE TABLE Proveidors (
    PK_Proveidor int IDENTITY(1,1) PRIMARY KEY,
    Nom_Proveidor nvarchar(255)
);

CREATE TABLE RegionSanitaria (
    PK_RegionSanitaria int IDENTITY(1,1) PRIMARY KEY,
    Nombre_RegionSanitaria nvarchar(255)
);

CREATE TABLE Relacion (
    PK_Relacion int IDENTITY(1,1) PRIMARY KEY,
    ElementoA int NOT NULL, tipoElementoA nvarchar(50) NOT NULL, ElementoB int NOT NULL, tipoElementoB nvarchar(50) NOT NULL
);

CREATE TABLE Rol (
    PK_Rol int IDENTITY(1,1) PRIMARY KEY,
    Nombre nvarchar(255), Nivel int, Mail nvarchar(255)
);

CREATE TABLE Sap (
    PK_Sap int IDENTITY(1,1) PRIMARY KEY,
    Nombre_Sap nvarchar(255)
);

CREATE TABLE Tag (
    PK_Tag int IDENTITY(1,1) PRIMARY KEY,
    Contenido nvarchar(255)
);

CREATE TABLE Tag_Item (
    PK_Tag_Item int IDENTITY(1,1) PRIMARY KEY,
    FK_Item int, FK_Tag int
);

CREATE TABLE Tema (
    PK_Tema int IDENTITY(1,1) PRIMARY KEY,
    Padre int, NombreTema nvarchar(255), Estilo nvarchar(50),
    Enlace bit DEFAULT 0, Documento bit DEFAULT 0, Curso bit DEFAULT 0, Noticia bit DEFAULT 0,
    Actividad bit DEFAULT 0, GrupoTrabajo bit DEFAULT 0
);

CREATE TABLE Tema_Item (
    PK_Tema_Item int IDENTITY(1,1) PRIMARY KEY,
    FK_Item int, FK_Tema int, FK_Noticia int
);

CREATE TABLE TipoPedido (
    PK_TipoPedido int IDENTITY(1,1) PRIMARY KEY,
    NombreTipo nvarchar(255)
);

CREATE TABLE TipoProducto (
    PK_TipoProducto int IDENTITY(1,1) PRIMARY KEY,
    NombreTipo nvarchar(255) NOT NULL
);

CREATE TABLE Tratamiento (
    PK_Tratamiento int IDENTITY(1,1) PRIMARY KEY,
    FK_Profesional int, FK_Profesion int, Cigarros_dia int, FagBreu int, Baja bit DEFAULT 0, Fin bit DEFAULT 0,
    DiaD datetime, Edad int, Intentos int, Tiempo_Cigarro1 int, Tipo_Tratamiento int,
    Codigo_Paciente nvarchar(50), Sexo nvarchar(10)
);

CREATE TABLE Visita_Tratamiento (
    PK_Visita_Tratamiento int IDENTITY(1,1) PRIMARY KEY,
    FK_Tratamiento int, Fecha datetime, Numero int, Tipo int,
    Abstinencia bit DEFAULT 0, Recaida bit DEFAULT 0, Observaciones ntext
);
