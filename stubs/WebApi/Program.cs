// Stand-in for the account web API that the client calls, which is not part of this repo: keeps
// users in memory, signs admins in with a JWT and answers each route as UserService calls it.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;

var builder = WebApplication.CreateBuilder(args);
var signingKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(builder.Configuration["JwtKey"]!));
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(options => options.TokenValidationParameters = new TokenValidationParameters
    {
        ValidateIssuer = false,
        ValidateAudience = false,
        IssuerSigningKey = signingKey,
    });
builder.Services.AddAuthorization();
builder.Services.AddCors(options => options.AddDefaultPolicy(policy =>
    policy.WithOrigins(builder.Configuration["ClientOrigin"]!).AllowAnyHeader().AllowAnyMethod()));

var app = builder.Build();
app.UseCors();
app.UseAuthentication();
app.UseAuthorization();

var admin = builder.Configuration.GetSection("Admin");
var users = new List<User>
{
    new(Guid.NewGuid().ToString(), admin["UserName"]!, admin["Password"]!, true, DateTime.Parse(admin["ExpirationDate"]!), ["Admin"]),
};
User? Find(string id) => users.Find(u => u.Id == id);
var notFound = Results.NotFound(new { message = "کاربر پیدا نشد" });

app.MapPost("api/Account/Login", (LoginRequest login) =>
{
    lock (users)
    {
        var user = users.Find(u => u.UserName == login.UserName && u.Password == login.Password);
        var refusal = user is null ? "نام کاربری یا گذرواژه اشتباه است"
            : !user.IsActive ? "حساب کاربری غیرفعال است"
            : user.ExpirationDate < DateTime.Now ? "حساب کاربری منقضی شده است"
            : null;
        if (refusal is not null)
        {
            return Results.BadRequest(new { message = refusal, token = "", isSuccess = false, tokenExpirationDateTime = "" });
        }
        var expires = DateTime.UtcNow.AddHours(8);
        Claim[] claims = [new(ClaimTypes.NameIdentifier, user!.Id), new(ClaimTypes.Name, user.UserName), .. user.Roles.Select(r => new Claim(ClaimTypes.Role, r))];
        var token = new JwtSecurityToken(claims: claims, expires: expires, signingCredentials: new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256));
        return Results.Ok(new { message = "ورود با موفقیت انجام شد", token = new JwtSecurityTokenHandler().WriteToken(token), isSuccess = true, tokenExpirationDateTime = expires.ToString("o") });
    }
});

var api = app.MapGroup("api/Users").RequireAuthorization(policy => policy.RequireRole("Admin"));

api.MapGet("GetAllUsers", () =>
{
    lock (users)
    {
        return users.Select(u => new { userId = u.Id, userName = u.UserName, isActive = u.IsActive, expirtionDate = u.ExpirationDate }).ToList();
    }
});

api.MapPost("Register", (RegisterRequest request) =>
{
    lock (users)
    {
        if (users.Exists(u => u.UserName == request.UserName))
        {
            return Results.BadRequest(new { userName = request.UserName, isSuccess = false, message = "این نام کاربری قبلا ثبت شده است" });
        }
        var user = new User(Guid.NewGuid().ToString(), request.UserName, request.Password, request.IsActive, request.ExpirationDate, []);
        users.Add(user);
        return Results.Ok(new { userId = user.Id, userName = user.UserName, isSuccess = true, message = "کاربر با موفقیت ثبت شد" });
    }
});

api.MapGet("DeleteUser/{id}", (string id) =>
{
    lock (users)
    {
        var user = Find(id);
        if (user is null)
        {
            return notFound;
        }
        users.Remove(user);
        return Results.Ok(new { message = $"کاربر {user.UserName} حذف شد" });
    }
});

api.MapPost("ChangePassword", (ChangePasswordRequest request) =>
{
    lock (users)
    {
        var user = Find(request.UserId);
        if (user is null)
        {
            return notFound;
        }
        user.Password = request.Password;
        return Results.Ok(new { message = $"گذرواژه کاربر {user.UserName} تغییر کرد" });
    }
});

api.MapGet("UserInfo/{id}", (string id) =>
{
    lock (users)
    {
        var user = Find(id);
        return user is null
            ? notFound
            : Results.Ok(new { userId = user.Id, userName = user.UserName, isActive = user.IsActive, expirationDate = user.ExpirationDate });
    }
});

api.MapPost("UpdateUser", (UpdateRequest request) =>
{
    lock (users)
    {
        var user = Find(request.UserId);
        if (user is null)
        {
            return notFound;
        }
        (user.UserName, user.IsActive, user.ExpirationDate) = (request.UserName, request.IsActive, request.ExpirationDate);
        return Results.Ok(new { message = $"کاربر {user.UserName} ویرایش شد" });
    }
});

app.Run();

record LoginRequest(string UserName, string Password);
record RegisterRequest(string UserName, string Password, bool IsActive, DateTime ExpirationDate);
record ChangePasswordRequest(string UserId, string Password);
record UpdateRequest(string UserId, string UserName, bool IsActive, DateTime ExpirationDate);

class User(string id, string userName, string password, bool isActive, DateTime expirationDate, string[] roles)
{
    public string Id { get; } = id;
    public string UserName { get; set; } = userName;
    public string Password { get; set; } = password;
    public bool IsActive { get; set; } = isActive;
    public DateTime ExpirationDate { get; set; } = expirationDate;
    public string[] Roles { get; } = roles;
}
